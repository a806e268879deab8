/*
 * Makes an HSU activator core reusable. Setup marks the core as a warden objective, shrinks the
 * item-out alignment to zero scale and enables the insert interaction. It also builds a reset
 * state with an incomplete sequence and no HSU, and subscribes to the exit sequence. After every
 * exit sequence, OnExitSequence applies that reset state locally and through the state replicator
 * without syncing.
 */
using System;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class HSUActivatorReactorScript : MonoBehaviour
{
    public LG_HSUActivator_Core? ConnectedCore;
    public pHSUActivatorState ResetActivator;

    public void Setup(LG_HSUActivator_Core TargetedCore)
    {
        ConnectedCore = TargetedCore;
        TargetedCore.m_isWardenObjective = true;
        TargetedCore.m_itemComingOutAlign.localScale = Vector3.zero;
        TargetedCore.m_insertHSUInteraction.SetActive(true);

        ResetActivator = default;
        ResetActivator.isSequenceIncomplete = true;
        ResetActivator.status = eHSUActivatorStatus.NoHSU;

        TargetedCore.OnHSUExitSequence += (Action<LG_HSUActivator_Core>)OnExitSequence;

        PluginSetup.logSource.LogDebug($"Setting up Core: {TargetedCore.PublicName}");
    }

    public void OnExitSequence(LG_HSUActivator_Core core)
    {
        ConnectedCore.SyncStatusChanged(ref ResetActivator, false);
        ConnectedCore.m_stateReplicator.SetStateUnsynced(ResetActivator);
    }
}
