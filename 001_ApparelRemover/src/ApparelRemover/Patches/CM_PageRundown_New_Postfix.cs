/*
 * Hides the rundown page's vanity item drops button and a matching child object, checking after
 * each run of the page's Update so both are hidden again whenever the button becomes active.
 */
using CellMenu;
using HarmonyLib;
using UnityEngine;

namespace ApparelRemover.Patches
{
    public static class CM_PageRundown_New_Postfix
    {
        [HarmonyPatch(typeof(CM_PageRundown_New), nameof(CM_PageRundown_New.Update))]
        public static void Postfix(CM_PageRundown_New __instance)
        {
            // While the button stays hidden, this check fails, so later frames skip the child path
            // lookup.
            if (__instance.m_buttonVanityItemDrops != null && __instance.m_buttonVanityItemDrops.gameObject.activeSelf == true)
            {
                __instance.transform.FindChild("MovingContent/Rundown/GUIX_layer_Tier_1/CM_PageRundown_VanityItemDropsNext(Clone)")
                    .gameObject.SetActive(false);
                __instance.m_buttonVanityItemDrops.gameObject.SetActive(false);
            }
        }
    }
}
