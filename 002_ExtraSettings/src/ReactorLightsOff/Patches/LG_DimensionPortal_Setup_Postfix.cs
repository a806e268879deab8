/*
 * Attaches portal-command behaviour to terminals as each dimension portal is set up. After
 * LG_DimensionPortal.Setup, the postfix searches TerminalPortalCommandConfigSetup.PortalInfo for
 * an enabled entry whose LevelID matches the active expedition's layout, then walks that entry's
 * portal list. For each item whose zone local index, layer type and dimension index match the
 * portal's spawn node, it looks up the configured terminal zone and adds a
 * TerminalCommandTeleporter to the chosen terminal, passing the portal and the item's command,
 * puzzle and target settings to Setup. The two static fields carry the search result between
 * portal setups and are shared with the lobby reset.
 */
using ExtraSettings.ConfigFiles;
using HarmonyLib;
using LevelGeneration;
using ReactorLightsOff.GameScripts;
using UnityEngine;

namespace ReactorLightsOff.Patches
{
    public static class LG_DimensionPortal_Setup_Postfix
    {
        /// <summary>
        /// Index of the matched level entry; the lobby reset does not touch it, so it changes only
        /// when a later search finds a match.
        /// </summary>
        public static int TerminalPortalIndexStatic = 0;
        /// <summary>
        /// Cleared by GameStateManager_Update_Postfix in the lobby; once any portal's search
        /// matches, it stays true for every later portal setup in that level.
        /// </summary>
        public static bool CanAddTerminal = false;
        [HarmonyPatch(typeof(LevelGeneration.LG_DimensionPortal), nameof(LevelGeneration.LG_DimensionPortal.Setup))]
        public static void Postfix(LG_DimensionPortal __instance)
        {
            // The search keeps going after a match, so the last matching entry wins: if entries 0
            // and 2 are both enabled for this layout, the index ends at 2.
            for (int q = 0; q < ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo.Count; q++)
            {
                if (ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[q].internalEnabled && ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[q].LevelID == RundownManager.ActiveExpedition.LevelLayoutData)
                {
                    TerminalPortalIndexStatic = q;
                    CanAddTerminal = true;
                }
            }

            // If no entry matches, the index keeps its previous value. CanAddTerminal also stays
            // at its previous value until the lobby reset clears it, and it is checked before the
            // list is indexed, so an empty config list is never read.
            for (int i = 0; CanAddTerminal && i < ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo.Count; i++)
            {
                // All three coordinates must match, so a portal with the same zone index in
                // another layer or dimension is skipped; several matching items each add their own
                // component.
                if (CanAddTerminal && __instance.SpawnNode.m_zone.LocalIndex == ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].PortalZoneIndex && __instance.SpawnNode.m_zone.Layer.m_type == ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].PortalLayerType && __instance.SpawnNode.m_dimension.DimensionIndex == ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].PortalDimensionIndex)
                {
                    // The arguments are given in the order dimension, layer, zone, so
                    // TerminalDimensionIndex goes in the first slot.
                    Builder.Current.m_currentFloor.TryGetZoneByLocalIndex(ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalDimensionIndex, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalLayer, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalZoneIndex, out LG_Zone ZoneR2);
                    // TerminalIndex picks from the zone's TerminalsSpawnedInZone list; that same
                    // terminal both hosts the new component and is passed to Setup as its
                    // terminal.
                    ZoneR2.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalIndex].gameObject.AddComponent<TerminalCommandTeleporter>().Setup(__instance, ZoneR2.TerminalsSpawnedInZone[ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalIndex], ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalCommand, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TerminalDescription, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].ChainedPuzzleID, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].AddTerminalCommand, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TargetedDimensionIndex, ExtraSettings.PluginInfo.TerminalPortalCommandConfigSetup.PortalInfo[TerminalPortalIndexStatic].PortalInfo[i].TargetedDimensionZoneIndex);
                }
            }
            // Logged for every portal, whether or not any item matched.
            ExtraSettings.PluginInfo.PluginSetup.logSource.LogDebug($"Portal_{__instance.m_serialNumber} is being setup");
        }
    }
}
