// Stand-in for the host: the game's effect lights (FX_EffectSystem): a pool of point lights that
// scripts allocate and set up. Allocating adds a light object to the scene.
using UnityEngine;

namespace FX_EffectSystem
{
    public class FX_PointLight : MonoBehaviour
    {
        public Color m_color;
        public float m_range;
        public float m_intensity;
        public Vector3 m_position;
        public bool m_isOn;

        public void SetColor(Color color) => m_color = color;

        public void SetRange(float range) => m_range = range;

        public void UpdateData() { }

        public void UpdateTransform() => transform.position = m_position;
    }

    public static class FX_Manager
    {
        public static List<FX_PointLight> Lights { get; } = new();

        public static bool TryAllocateFXLight(out FX_PointLight light, bool important)
        {
            light = new GameObject("FX_PointLight").AddComponent<FX_PointLight>();
            Lights.Add(light);
            return true;
        }
    }
}
