/*
 * Harmony postfix on entering the melee charge-up state. In a temperature zone, for the local
 * player, it multiplies the charge's m_maxDamageTime by the current heat level's melee slowdown
 * multiplier. It stores the multiplier and sets MeleeSlowedDown, so the slowdown is applied once
 * until the exit patch divides it back out.
 */
using ExtraSettings.GameScripts;
using Gear;
using HarmonyLib;
using Player;
using System.Diagnostics.CodeAnalysis;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(Gear.MWS_ChargeUp), nameof(Gear.MWS_ChargeUp.Enter))]
    public static class MWS_Charge_Enter_Postfix
    {

        public static bool MeleeSlowedDown = false;

        public static float SlowedDownMeleeMultiplier = 0;
        public static void Postfix(MWS_ChargeUp __instance)
        {
            if(Builder_BuildDone_Postfix.TemperatureZoneActive && PlayerManager.GetLocalPlayerAgent().IsLocallyOwned)
            {
                // GameObject.Find returns null when no object is named TempManager, and the
                // GetComponent call on that null then throws.
                var TempComponent = UnityEngine.GameObject.Find("TempManager").GetComponent<PlayerTemperatureManager>();

                if(TempComponent.MainPlayerInfo.HeatDefinitions[TempComponent.TempPublicIndex].SlowDownMeleeCharge)
                {
                    // The flag stops a second Enter from stacking the multiplier before Exit has
                    // restored the time.
                    if(!MeleeSlowedDown)
                    {
                        // Example: a max damage time of 1.0 with multiplier 2 becomes 2.0. The
                        // exit patch divides by the stored 2 to get back 1.0.
                        __instance.m_maxDamageTime *= TempComponent.MainPlayerInfo.HeatDefinitions[TempComponent.TempPublicIndex].SlowDownMultiplierForMelee;
                        SlowedDownMeleeMultiplier = TempComponent.MainPlayerInfo.HeatDefinitions[TempComponent.TempPublicIndex].SlowDownMultiplierForMelee;
                        PluginInfo.PluginSetup.logSource.LogDebug("Slowing down melee charge!");
                        MeleeSlowedDown = true;   
                    }
                }
            }
            else
            {
                if (!MeleeSlowedDown)
                {
                    //Don't need to do anything, temperature should reset the value on re-enter
                    MeleeSlowedDown = false;
                }
            }
        }
    }
}
