// Stand-in for the High Definition Render Pipeline (UnityEngine.Rendering.HighDefinition): decal
// projectors, the volume overrides and the camera frame settings that the plug-in changes.
using System.Collections;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.HighDefinition
{
    public class DecalProjector : MonoBehaviour
    {
        private float m_DrawDistance = 1000f;
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// drawDistance is read-only here and always 1000; in HDRP it also has a setter.
        /// </summary>
        public float drawDistance => m_DrawDistance;
        private void Awake() { }
    }

    public class FilmGrain : VolumeComponent
    {
        public bool IsActive() => active;
    }

    public enum LightUnit { Lumen, Candela, Lux, Nits, Ev100 }

    public class HDAdditionalLightData : Behaviour
    {
        public LightUnit lightUnit { get; set; }
        public bool enableSpotReflector { get; set; }
        public float luxAtDistance { get; set; } = 1f;
        public float innerSpotPercent { get; set; }
        public float lightDimmer { get; set; } = 1f;
        public float volumetricDimmer { get; set; } = 1f;
        public float intensity { get; set; } = 1f;
    }

    public class Fog : VolumeComponent { }
    public class ColorAdjustments : VolumeComponent { }
    public class LocalVolumetricFog : Behaviour { }

    public enum FrameSettingsField { LODBiasMode = 60, LODBias = 61 }
    public enum LODBiasMode { FromQualitySettings, ScaleQualitySettings, OverrideQualitySettings }

    public struct BitArray128
    {
        /// <summary>
        /// Bits live in a BitArray made on first set, so copies made after that share it; HDRP's
        /// BitArray128 keeps two ulong fields and copies by value.
        /// </summary>
        private BitArray bits;
        public bool this[uint index]
        {
            get => bits != null && bits[(int)index];
            set { bits ??= new BitArray(128); bits[(int)index] = value; }
        }
    }

    public struct FrameSettingsOverrideMask
    {
        public BitArray128 mask;
    }

    public struct FrameSettings
    {
        public BitArray128 bitDatas;
        public LODBiasMode lodBiasMode;
        public float lodBias;
        public void SetEnabled(FrameSettingsField field, bool value) => bitDatas[(uint)field] = value;
    }

    public class HDAdditionalCameraData : Behaviour
    {
        public bool customRenderingSettings;
        public FrameSettings renderingPathCustomFrameSettings;
        public FrameSettingsOverrideMask renderingPathCustomFrameSettingsOverrideMask;
    }
}
