/*
 * Harmony postfix on the enemy death state that reports a hunted-enemy kill. When the dying enemy
 * carries a DeathCheckScript, its locomotion is really in the Dead state, and this machine is the
 * session master, it builds an EnemySync record from the hunted-enemy config. It applies that
 * record locally and then sends it to the players in the lobby.
 */
using Enemies;
using ExtraSettings.GameScripts;
using ExtraSetting.Managers;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using GTFO.API;
using HarmonyLib;
using ReactorLightsOff.Patches;
using SNetwork;
using static ExtraSettings.StructFiles.PublicStructClass;
using static ExtraSettings.StructFiles.EnemyCounterSync;

namespace ExtraSettings.Patches
{
    [HarmonyPatch(typeof(ES_Dead), nameof(ES_Dead.CommonEnter))]
    public static class ES_Dead_CommonEnter_Postfix
    {
        /// <summary>
        /// Sent as CounterBeforeIncrease; this patch reads it but never changes it.
        /// </summary>
        public static int NumberOfEnemiesKilled = 0;
        public static void Postfix(ES_Dead __instance)
        {
            // Enemies without a DeathCheckScript are ignored. The state check confirms that the
            // enemy is really dead.
            if (__instance.m_enemyAgent.gameObject.GetComponent<DeathCheckScript>()  && __instance.m_locomotion.CurrentStateEnum == ES_StateEnum.Dead)
            {
                // Only the master builds and sends the update; on other machines this patch does
                // nothing.
                if (SNet.IsMaster)
                {
                    ExtraSettings.ConfigFiles.HunterMainConfig HuntedEnemyInfo = HunterEnemyObjectiveSetup.HuntedEnemiesInfo[EnemyAgent_Setup_Postfix.HuntedEnemyIndexStatic];
                    EnemySync enemyDead = new EnemySync
                    {
                            LG_Layer = (int)HuntedEnemyInfo.TargetedObjectiveLayer,
                            CounterBeforeIncrease = NumberOfEnemiesKilled
                    };
                    // The record is applied on the master first, then the same record goes to each
                    // listed lobby player.
                    SyncingManager.IncreaseEnemyObjectiveCount(0, enemyDead);
                    NetworkAPI.InvokeEvent("Enemy_Count_Sync_Action_Test", enemyDead, GameStateManager_Update_Postfix.PlayersInLobby);
                }
            }
        }
    }
}
