using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    // Configuration for individual tokens
    public class TokenSetting
    {
        // Whether the token has a light effect
        public bool HasFXLight { get; set; }

        // Intensity of the token's light
        public float LightIntensity { get; set; }

        // Range of the token's light
        public float Range { get; set; }

        // Color of the token's light
        public Color LightColor { get; set; }

        // Position of the token
        public Vector3 TokenPosition { get; set; }

        // Rotation of the token
        public Vector3 TokenRotation { get; set; }

        // Scale of the token
        public Vector3 TokenScale { get; set; }

        /// <summary>
        /// All defaults are zero; a zero scale makes the token zero sized, and a zero light range
        /// and intensity give no light until set.
        /// </summary>
        public TokenSetting()
        {
            HasFXLight = false;

            LightIntensity = 0;

            Range = 0;

            LightColor = new Color(0, 0, 0);

            TokenPosition = new Vector3(0, 0, 0);

            TokenRotation = new Vector3(0, 0, 0);

            TokenScale = new Vector3(0, 0, 0);
        }
    }
}
