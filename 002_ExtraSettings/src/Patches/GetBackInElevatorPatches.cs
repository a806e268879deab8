/*
 * Harmony patches that let players step back into the elevator cage to end a level when a
 * back-to-elevator config for the active layout is enabled. Selecting the elevator interact shows
 * an enter prompt. Using it, for the local player only, passes control to the
 * GetBackToElevatorController on the cage. The three ActivateWinCondition prefixes read that
 * controller's connected config and skip the game's win handling when the config matches the
 * current layout and is enabled. The objective-manager prefix also spawns the elevator locally and
 * broadcasts the spawn to the lobby.
 */
using ExtraSettings.PluginInfo;
using ExtraSettings.GameScripts;
using ExtraSetting.Managers;
using GTFO.API;
using HarmonyLib;
using ExtraSettings.StructFiles;
using LevelGeneration;
using ExtraSettings.ConfigFiles;
using ReactorLightsOff.Patches;
using static ExtraSettings.StructFiles.PublicStructClass;

namespace ExtraSettings.Patches
{
    public static class GetBackInElevatorPatches
    {
        [HarmonyPatch(typeof(Interact_EnterElevator), nameof(Interact_EnterElevator.PlayerSetSelected))]
        public static void Postfix(bool selected, Player.PlayerAgent agent)
        {
            // Visibility follows selection, so deselecting hides the prompt before the early
            // return.
            GuiManager.InteractionLayer.InteractPromptVisible = selected;
            if (!selected) return;
            // The prompt's second line is a localized string formatted with the current Use key
            // binding.
            GuiManager.InteractionLayer.SetInteractPrompt("ENTER ELEVATOR", Localization.Text.Format(827U, new Il2CppSystem.Object[]
            {
                	InputMapper.GetBindingName(InputAction.Use)
            }), ePUIMessageStyle.Default);
        }

        [HarmonyPatch(typeof(Interact_EnterElevator), nameof(Interact_EnterElevator.TriggerInteractionAction))]
        public static void Postfix(Player.PlayerAgent source, Interact_EnterElevator __instance)
        {
            // Every matching config entry triggers the controller, so two enabled entries for the
            // same layout call OnTriggerInteraction twice.
            foreach (BackToElevatorMainConfig cfg in GetBackToElevatorConfigSetup.ElevatorInfos)
            {
                // The IsLocal check stops another player's interaction from triggering this
                // machine's controller.
                if (cfg.InternalEnabled && cfg.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && source.Owner.IsLocal)
                {
                    GetBackToElevatorController elevatorController = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
                    elevatorController.OnTriggerInteraction();
                }
            }
            // Logged for every interaction, whether or not a config matched.
            PluginSetup.logSource.LogDebug(source.Owner.NickName + " Has interacted with the elevator");
        }

        [HarmonyPatch(typeof(LG_LevelExitGeo), nameof(LG_LevelExitGeo.ActivateWinCondition))]
        public static bool Prefix(ref LG_LevelExitGeo __instance)
        {
            // Returning true lets the original method run and false skips it; with no controller
            // on the cage, the game's own win condition runs.
            if (ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>())
            {
                var elevatorController = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
                // A controller bound to another layout, or one whose config is disabled, still
                // lets the original run.
                if (elevatorController.m_ConnectedData.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && elevatorController.m_ConnectedData.InternalEnabled) return false;
                else return true;
            }
            else return true;
        }

        [HarmonyPatch(typeof(ElevatorShaftLanding), nameof(ElevatorShaftLanding.ActivateWinCondition))]
        public static bool Prefix(ref ElevatorShaftLanding __instance)
        {
            // Same rule as the exit-geo prefix above.
            if (ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>())
            {
                var elevatorController = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
                if (elevatorController.m_ConnectedData.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && elevatorController.m_ConnectedData.InternalEnabled) return false;
                else return true;
            }
            else return true;
        }

        [HarmonyPatch(typeof(WardenObjectiveManager), nameof(WardenObjectiveManager.ActivateWinCondition))]
        public static bool Prefix(ref WardenObjectiveManager __instance)
        {
            if (ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>())
            {
                var elevatorController = ElevatorRide.Cage.gameObject.GetComponent<GetBackToElevatorController>();
                if (elevatorController.m_ConnectedData.LevelID == RundownManager.ActiveExpedition.LevelLayoutData && elevatorController.m_ConnectedData.InternalEnabled)
                {
                    // The elevator is spawned on this machine first, then the spawn event is sent
                    // to the players in the lobby.
                    SyncingManager.SpawnElevator(0, new DummyStruct());
                    NetworkAPI.InvokeEvent("Sync_Elevator_Spawn", new DummyStruct(), GameStateManager_Update_Postfix.PlayersInLobby);
                    PluginSetup.logSource.LogDebug("ACTIVATE WIN CONDITION");
                    return false;
                }
                else return true;
            }
            else return true;
        }
    }
}
