/*
 * Harmony postfix on leaving a lobby that removes the leaving player from the shared
 * PlayersInLobby list kept by the reactor lights patch, logging each removal.
 */
using HarmonyLib;
using ReactorLightsOff.Patches;
using SNetwork;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(SNet_SessionHub), "OnLeftLobby")]
    public static class Snet_SessionHub_OnLeave_Postfix
    {
            /// <summary>
            /// Harmony fills player from the patched method's argument of the same name.
            /// </summary>
            public static void Postfix(SNet_Player player)
            {
                if (GameStateManager_Update_Postfix.PlayersInLobby.Contains(player))
                {
                    // The join patch adds a player only once, so normally one entry matches and
                    // one removal is logged.
                    for (int p = 0; p < GameStateManager_Update_Postfix.PlayersInLobby.Count; p++)
                    {
                        if (GameStateManager_Update_Postfix.PlayersInLobby[p] == player)
                        {
                            GameStateManager_Update_Postfix.PlayersInLobby.RemoveAt(p);
                            PluginInfo.PluginSetup.logSource.LogDebug("Detecting a player that left the lobby! Removing themy from the player list");

                        }
                    }

                }

            }

    }
}
