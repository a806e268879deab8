using HarmonyLib;
using Player;
using System.Diagnostics.CodeAnalysis;
using BepInEx.Unity.IL2CPP.UnityEngine;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(PlayerAgent), nameof(PlayerAgent.Update))]
    public static class PlayerAgent_Update_Postfix
    {
        public static float Cooldown = 2.5f;
        public static void Postfix(PlayerAgent __instance)
        {
            if (BepInEx.Unity.IL2CPP.UnityEngine.Input.GetKeyInt(KeyCode.Alpha8))
            {
                if (Cooldown <= 0)
                {
                    PluginInfo.PluginSetup.logSource.LogDebug($"\nCURRENT PLAYER TARGETLOOKDIRECTION:\nLook direction: {__instance.TargetLookDir}" +
                $"\nCURRENT PLAYER ROTATION:\nLocal Rotation: {__instance.transform.rotation}" +
                $"\nCURRENT EULER ANGLES: {__instance.transform.eulerAngles}");
                    Cooldown = 2.5f;
                }
               
            }

            // If both keys are held on the same call, the 8 branch resets the cooldown first, so
            // this branch waits.
            if (BepInEx.Unity.IL2CPP.UnityEngine.Input.GetKeyInt(KeyCode.Alpha9))
            {
                if (Cooldown <= 0)
                {
                    PluginInfo.PluginSetup.logSource.LogDebug($"\nCURRENT PLAYER POSITION:\nPosition: {__instance.transform.position}");
                    Cooldown = 2.5f;
                }
            }

            // Counting stops once the value drops below zero, so it settles just under 0 and the
            // next key press logs at once.
            if (Cooldown >= 0)
            {
                Cooldown -= 1*UnityEngine.Time.deltaTime;
            }
        }

    }
}
