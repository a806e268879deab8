// Stand-in for the host: the UnityEngine sub-namespaces that the plugins import (video, scenes,
// post-processing, UI and the others that only appear in `using` lines).
namespace UnityEngine.Video
{
    /// <summary>
    /// Mostly empty classes; the video player and auto-exposure types hold plain fields.
    /// </summary>
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public class EventHandler : Il2CppSystem.MulticastDelegate
        {
            public void Invoke(VideoPlayer source) => DynamicInvoke(source);
        }

        public VideoClip clip;

        /// <summary>Raised when the clip reaches its end (the stand-in game invokes it).</summary>
        public EventHandler loopPointReached;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets isPlaying; no clip advances and nothing here clears the flag.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public enum EyeAdaptation
    {
        Progressive,
        Fixed,
    }

    public class ParameterOverride<T>
    {
        public T value;
    }

    public class FloatParameter : ParameterOverride<float> { }

    public class EyeAdaptationParameter : ParameterOverride<EyeAdaptation> { }

    public class PostProcessEffectSettings : ScriptableObject { }

    public class AutoExposure : PostProcessEffectSettings
    {
        public FloatParameter minLuminance = new() { value = 0f };
        public FloatParameter maxLuminance = new() { value = 0f };
        public EyeAdaptationParameter eyeAdaptation = new() { value = EyeAdaptation.Progressive };
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { }

    public class MaskableGraphic : Graphic { }
}

namespace UnityEngine.UIElements
{
    public class VisualElement { }
}

namespace UnityEngine.XR
{
    public static class XRSettings { }
}

namespace UnityEngine.Events
{
    public class UnityEvent { }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
