/*
 * Places a custom effect-volume sphere and a fog sphere at this object's position, built from a
 * FogSpherePrefabInfo. Setup stores the info, creates a sound player at that position and arms
 * CanSetup. The first Update in the InLevel state then builds and registers an EV_Sphere, posts
 * the activation sound, and allocates a fog sphere with the configured range, light and density.
 * OnCheckPointReload allocates the fog sphere again without rebuilding the volume or replaying the
 * sound.
 */
using ExtraSettings.PluginInfo;
using ExtraSettings.ConfigFiles;
using GameData;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class CustomFogSphereHandler : MonoBehaviour
{
    public EV_Sphere Sphere;
    public FogSphereAllocator FogSphereAllocator;
    public FogSpherePrefabInfo ConnectedInfo;
    public bool CanSetup;
    public CellSoundPlayer m_sound;
    public void Setup(FogSpherePrefabInfo Info)
    {
        ConnectedInfo = Info;
        CanSetup = true;
        m_sound = new CellSoundPlayer(this.gameObject.transform.position);
    }
    public void OnCheckPointReload()
    {
        FogSphereAllocator = new FogSphereAllocator();
        // Position, radiance, density and the sphere's radii depend on TryAllocate succeeding.
        // When it fails, none of them is set here.
        if (FogSphereAllocator.TryAllocate())
        {
            FogSphereAllocator.SetPositionRange(this.gameObject.transform.position, ConnectedInfo.MaxRange);
            FogSphereAllocator.SetRadiance(ConnectedInfo.LightColor, ConnectedInfo.Intensity);
            FogSphereAllocator.SetDensity(ConnectedInfo.Density);
            if (Sphere != null)
            {
                Sphere.maxRadius = ConnectedInfo.MaxRange;
                Sphere.minRadius = ConnectedInfo.MinRange;
                Sphere.position = this.gameObject.transform.position;
            }
        }
        PluginInfo.PluginSetup.logSource.LogDebug("OnCheckPointReload(): CustomFogSphereHandlers");
    }
    /// <summary>
    /// The sphere is unregistered, the allocator released and the sound recycled when this object
    /// is destroyed; the first two exist only once the level has been entered.
    /// </summary>
    public void OnDestroy()
    {
        if (Sphere != null) EffectVolumeManager.UnregisterVolume(Sphere);
        FogSphereAllocator?.Deallocate();
        m_sound.Recycle();
    }
    public void Update()
    {
        if (GameStateManager.CurrentStateName == eGameStateName.InLevel)
        {
            if (CanSetup)
            {
                // This runs once per Setup. CanSetup is cleared at the end even if allocation
                // failed, so a failed TryAllocate is only tried again by OnCheckPointReload.
                Sphere = new EV_Sphere();
                Sphere.contents = ConnectedInfo.Content;
                Sphere.effectOrder = ConnectedInfo.effectOrder;
                Sphere.invert = ConnectedInfo.invert;
                Sphere.maxRadius = ConnectedInfo.MaxRange;
                Sphere.minRadius = ConnectedInfo.MinRange;
                Sphere.modification = ConnectedInfo.Modification;
                Sphere.modificationScale = ConnectedInfo.ModificationScale;
                EffectVolumeManager.RegisterVolume(Sphere);
                m_sound.Post(AK.EVENTS.FOG_REPELLER_ACTIVATE, false);
                FogSphereAllocator = new FogSphereAllocator();
                if (FogSphereAllocator.TryAllocate())
                {
                    // The fog sphere's range uses MaxRange. Sphere.position is assigned only here,
                    // after a successful allocation.
                    FogSphereAllocator.SetPositionRange(this.gameObject.transform.position, ConnectedInfo.MaxRange);
                    FogSphereAllocator.SetRadiance(ConnectedInfo.LightColor, ConnectedInfo.Intensity);
                    FogSphereAllocator.SetDensity(ConnectedInfo.Density);
                    if (Sphere != null)
                    {
                        Sphere.maxRadius = ConnectedInfo.MaxRange;
                        Sphere.minRadius = ConnectedInfo.MinRange;
                        Sphere.position = this.gameObject.transform.position;
                    }
                }
                CanSetup = false;
            }
        }
    }
}
