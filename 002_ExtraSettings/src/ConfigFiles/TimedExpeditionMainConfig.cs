/*
 * Sets a level's failure timer: a message, a time, two switches tied to objective completion and
 * the layer held in WardenObjectiveTimerStart. Defaults are the message "SECTOR DESTRUCTION IN:",
 * TimeUntilFailure 0, both switches false, MainLayer, LevelID 0, disabled, and the name "Test".
 */
using LevelGeneration;

namespace ExtraSettings.ConfigFiles
{
    public class TimedExpeditionMainConfig
    {
        public string TimerMessage { get; set; }
        public float TimeUntilFailure { get; set; }

        public bool DisableAfterObjectiveCompletion { get; set;}

        public bool EnableTimerAfterWardenObjectiveCompletion {get; set;}
        public LG_LayerType WardenObjectiveTimerStart { get; set; }

        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }

        public TimedExpeditionMainConfig()
        {
            TimerMessage = "SECTOR DESTRUCTION IN:";

            TimeUntilFailure = 0.0f;

            DisableAfterObjectiveCompletion = false;

            EnableTimerAfterWardenObjectiveCompletion = false;

            WardenObjectiveTimerStart = LG_LayerType.MainLayer;
            LevelID = 0;

            internalEnabled = false;

            internalName = "Test";
        }
    }
}
