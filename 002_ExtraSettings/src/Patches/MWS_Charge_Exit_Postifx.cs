/*
 * Harmony postfix on leaving the melee charge-up state that undoes the enter patch's slowdown. In
 * a temperature zone, with MeleeSlowedDown set and the local agent locally owned, it divides
 * m_maxDamageTime by the stored multiplier and clears the flag.
 */
using ExtraSettings.PluginInfo;
using ExtraSettings.GameScripts;
using Gear;
using HarmonyLib;
using Player;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(Gear.MWS_ChargeUp), nameof(Gear.MWS_ChargeUp.Exit))]
    public static class MWS_Charge_Exit_Postifx
    {
        public static void Postfix(MWS_ChargeUp __instance)
        {
            if(Builder_BuildDone_Postfix.TemperatureZoneActive)
            {
                if(MWS_Charge_Enter_Postfix.MeleeSlowedDown)
                {
                    if(PlayerManager.GetLocalPlayerAgent().IsLocallyOwned)
                    {
                        var TempComponent = UnityEngine.GameObject.Find("TempManager").GetComponent<PlayerTemperatureManager>();

                      
                            // Divides by the value stored at Enter rather than rereading the
                            // config, so the original time comes back even if the heat level
                            // changed in between. A stored multiplier of 0 would have set the time
                            // to 0, and this float division would then give NaN instead of
                            // throwing.
                            __instance.m_maxDamageTime /= MWS_Charge_Enter_Postfix.SlowedDownMeleeMultiplier;
                            PluginSetup.logSource.LogDebug("Fixing melee charge!");
                            MWS_Charge_Enter_Postfix.MeleeSlowedDown = false;
                        
                    }
                }
            }
        }
    }
}
