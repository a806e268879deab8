/*
 * Harmony postfix on unlocking a locked security door. For a fixed set of last door states, it
 * follows the unlock with an Open interaction request through the door's sync object.
 */
using HarmonyLib;
using LevelGeneration;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(LG_SecurityDoor), nameof(LG_SecurityDoor.OpenLockedSecurityDoor))]
    public static class LG_SecurityDoor_OpenLockedSecurityDoor_Postfix
    {
        public static void Postfix(LG_SecurityDoor __instance)
        {
            // Any status value not listed falls through the switch, and the door stays as the
            // unlock left it.
            switch (__instance.LastStatus)
            {
                case (eDoorStatus)3:
                case (eDoorStatus)4:
                case (eDoorStatus)5:
                case (eDoorStatus)6:
                case (eDoorStatus)7:
                case (eDoorStatus)8:
                case (eDoorStatus)9:
                case (eDoorStatus)15:
                    __instance.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open);
                    break;
            }
        }

    }
}
