/*
 * Harmony postfix on joining a lobby that adds the joining player to the shared PlayersInLobby
 * list of the reactor lights patch. It does this only while anyone is in the level or in either of
 * two other game states, and only if the player is not already in the list.
 */
using HarmonyLib;
using SNetwork;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using UnityEngine;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(SNet_SessionHub), "OnJoinedLobby")]
    public static class Snet_SessionHub_OnJoin_Postfix
    {

        /// <summary>
        /// Harmony fills player from the patched method's argument of the same name.
        /// </summary>
        public static void Postfix(SNet_Player player)
        {
            if (GameStateManager.IsAnyoneInState(eGameStateName.InLevel, true) || GameStateManager.IsAnyoneInState((eGameStateName)15, true)
                || GameStateManager.IsAnyoneInState((eGameStateName)14, true))
            {
                // The Contains check means this path never adds a duplicate entry.
                if (!ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby.Contains(player))
                {
                    ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby.Add(player);
                    PluginInfo.PluginSetup.logSource.LogDebug("Adding player to list with nickname: " + player.NickName);
                }

            }

        }

    }
}
