// Stand-in for the host: the game's GUI (the player's HUD layers, interaction prompts, main menu
// and its CellMenu pages, the first-person camera's effects) that the plugins use.
using System.Runtime.CompilerServices;
using UnityEngine;

public enum InputAction
{
    None,
    Use,
}

public static class InputMapper
{
    /// <summary>
    /// Fixed here: Use always gives "E" and any other action gives its enum name, and no key
    /// binding is read.
    /// </summary>
    public static string GetBindingName(InputAction action) => action == InputAction.Use ? "E" : action.ToString();
}

public enum ePUIMessageStyle
{
    Default,
}

public class PUI_ObjectiveTimer : MonoBehaviour
{
    public TMPro.TextMeshPro m_titleText;

    public bool TimerActive;

    public bool TimerTextEnabled;

    public string TimerTitle;

    public float TimerTime;

    /// <summary>
    /// The timer methods only store what they are given; animate, timeMax and color are unused here
    /// and nothing is drawn.
    /// </summary>
    public void SetTimerActive(bool active, bool animate = false) => TimerActive = active;

    public void SetTimerTextEnabled(bool enabled) => TimerTextEnabled = enabled;

    public void UpdateTimerTitle(string title) => TimerTitle = title;

    public void UpdateTimerText(float time, float timeMax, Color color) => TimerTime = time;
}

public class PUI_WardenIntel : MonoBehaviour
{
    public readonly List<string> Messages = new();

    /// <summary>Shows the message at once; onDone runs when it is shown.</summary>
    public void ShowSubObjectiveMessage(string header, string message, bool pingSound = false, float height = 200f, float timeOnScreen = 8f, Action onDone = null)
    {
        Messages.Add(message);
        Console.WriteLine($"warden intel: {header}{message}");
        onDone?.Invoke();
    }
}

public class PUI_LocalPlayerStatus : MonoBehaviour
{
    public struct WarningColors
    {
        public Color healthBad;
        public Color healthBadPulse;
        public Color healthWarningDark;
        public Color healthWarningBright;
    }

    public float m_infectionWidth = 100f;

    public float m_barHeightMin = 4f;

    public float m_infectionHeightMax = 8f;

    public Color m_healthBad;

    public Color m_healthBadPulse;

    public Color m_healthWarningDark;

    public Color m_healthWarningBright;

    public bool HealthWarning;

    public void StartHealthWarning(float intensity, float pulseSpeed, float delay, bool skipIntro) => HealthWarning = true;

    public void StopWarning(bool instant, WarningColors colors) => HealthWarning = false;
}

public class PUI_GameObjectives : MonoBehaviour
{
    public Func<string> m_customSubHeader;

    public Func<string> m_customSubText;

    /// <summary>The sub text as the HUD shows it now.</summary>
    public string CustomSubText => m_customSubText?.Invoke();

    public void SetCustomSubText(string header, string text) => SetCustomSubText(() => header, () => text);

    public void SetCustomSubText(Func<string> header, Func<string> text)
    {
        m_customSubHeader = header;
        m_customSubText = text;
    }
}

public class PlayerGuiLayer : MonoBehaviour
{
    public PUI_ObjectiveTimer m_objectiveTimer;

    public PUI_WardenIntel m_wardenIntel;

    public PUI_LocalPlayerStatus m_playerStatus;

    public PUI_GameObjectives WardenObjectives;
}

public class InteractionGuiLayer : MonoBehaviour
{
    public bool MessageVisible;

    public bool MessageTimerVisible;

    public bool InteractPromptVisible;

    public string InteractPrompt;

    public void SetInteractPrompt(string text, string buttonText, ePUIMessageStyle style) => InteractPrompt = $"{text} [{buttonText}]";
}

public class MainMenuGuiLayer : MonoBehaviour
{
    public static MainMenuGuiLayer Current;

    public CellMenu.CM_PageIntro PageIntro;
}

public static class GuiManager
{
    public static PlayerGuiLayer PlayerLayer;

    public static InteractionGuiLayer InteractionLayer;
}

public class HUDGlassShatter : MonoBehaviour
{
    public float ShatterProgression;

    public void SetGlassShatterProgression(float progression) => ShatterProgression = progression;
}

public class PostProcessingAdapter : MonoBehaviour
{
    public UnityEngine.Rendering.PostProcessing.AutoExposure m_autoExposure;
}

public class FPSCamera : MonoBehaviour
{
    public PostProcessingAdapter postProcessing;

    public HUDGlassShatter HUDGlassShatter;
}

namespace CellMenu
{
    public class CM_Item : MonoBehaviour { }

    public class CM_PageBase : MonoBehaviour
    {
        public static CellSoundPlayer s_sound = new();
    }

    public class CM_PageRundown_New : CM_PageBase
    {
        public CM_Item m_buttonVanityItemDrops;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() { }
    }

    public enum CM_IntroStep
    {
        None,
        DeathScare,
    }

    public class CM_PageIntro : CM_PageBase
    {
        public CM_IntroStep m_step;

        public UnityEngine.Video.VideoPlayer m_bgScare1;

        public bool Skipped;

        public void OnSkip() => Skipped = true;
    }
}
