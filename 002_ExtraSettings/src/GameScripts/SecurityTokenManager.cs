using System.Collections.Generic;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using GTFO.API;
using LevelGeneration;
using SNetwork;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    /// <summary>
    /// Sits on a security door. Once the door's own scan is solved the door is locked down with
    /// DoorLockdownMessage, the master picks a token layout and every player spawns its tokens;
    /// collecting AmountOfTokensToCollect of them opens the door.
    /// </summary>
    public class SecurityTokenManager : MonoBehaviour
    {
        public MainTokenConfig m_ConnectedData;
        public LG_SecurityDoor m_ConnectedDoor;
        public string PublicName;
        /// <summary>
        /// The objects carrying the token colliders; each SecurityTokenScript adds its own.
        /// </summary>
        public List<GameObject> SecurityTokens = new List<GameObject>();
        /// <summary>
        /// The spawned token prefabs, in orb index order, hidden once collected.
        /// </summary>
        public List<GameObject> SpawnedTokens = new List<GameObject>();
        public int AmountOfTokensCollected;
        public bool LockdownStarted;
        public bool LockdownFinished;

        /// <summary>
        /// Called while a door gets its chained puzzle. Each enabled entry for this level whose
        /// door is this door adds one manager to it. The door is found the same way as the network
        /// handlers find it: the security door on the source gate of the configured zone.
        /// </summary>
        public static void SetupOnDoor(LG_SecurityDoor Door)
        {
            for (int i = 0; i < TokenConfigSetup.TokenInfos.Count; i++)
            {
                if (TokenConfigSetup.TokenInfos[i].LevelID == RundownManager.ActiveExpedition.LevelLayoutData && TokenConfigSetup.TokenInfos[i].internalEnabled)
                {
                    foreach (MainTokenConfig TokenData in TokenConfigSetup.TokenInfos[i].TokenConfigs)
                    {
                        if (Builder.CurrentFloor.TryGetZoneByLocalIndex(TokenData.DoorDimension, TokenData.DoorLayerType, TokenData.DoorZoneIndex, out LG_Zone zone) && zone.m_sourceGate != null && zone.m_sourceGate.SpawnedDoor != null
                            && zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>() == Door && !Door.gameObject.GetComponent<SecurityTokenManager>())
                        {
                            Door.gameObject.AddComponent<SecurityTokenManager>().Setup(TokenData, Door);
                        }
                    }
                }
            }
        }

        public void Setup(MainTokenConfig Data, LG_SecurityDoor Door)
        {
            m_ConnectedData = Data;
            m_ConnectedDoor = Door;
            PublicName = $"SECDOOR_{Door.m_serialNumber}";
            AmountOfTokensCollected = 0;
            LockdownStarted = false;
            LockdownFinished = false;
            PluginSetup.logSource.LogDebug($"Setting up security tokens on {PublicName}: {Data.AmountOfTokensToCollect} needed");
        }

        /// <summary>
        /// Hooked onto its own door's scan by the door lock patch; only a solved scan on that door
        /// starts the lockdown, and only once. The master picks the layout and
        /// sends it; the others start when that packet arrives.
        /// </summary>
        public void OnChainedPuzzleComplete()
        {
            if (LockdownStarted || m_ConnectedDoor.m_locks.ChainedPuzzleToSolve == null || !m_ConnectedDoor.m_locks.ChainedPuzzleToSolve.IsSolved)
            {
                return;
            }

            if (SNet.IsMaster)
            {
                // The layout index travels in CollectedOrbIndex.
                PublicStructClass.SecurityTokenStruct Packet = new PublicStructClass.SecurityTokenStruct
                {
                    DoorZoneIndex = (int)m_ConnectedData.DoorZoneIndex,
                    DoorLayer = (int)m_ConnectedData.DoorLayerType,
                    DoorDimensionIndex = (int)m_ConnectedData.DoorDimension,
                    CurrentCount = AmountOfTokensCollected,
                    CollectedOrbIndex = m_ConnectedData.RandomizeLayout ? Builder.SessionSeedRandom.Range(0, m_ConnectedData.Layouts.Count, "NO_TAG") : 0
                };
                SyncSetup(Packet);
                NetworkAPI.InvokeEvent("Sync_Security_Manager_Setup", Packet, ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameOrderCritical);
            }
        }

        /// <summary>
        /// Locks the door down with DoorLockdownMessage and spawns one token per TokenSetting of
        /// the layout given in CollectedOrbIndex. The positions are world values.
        /// </summary>
        public void SyncSetup(PublicStructClass.SecurityTokenStruct Packet)
        {
            LockdownStarted = true;
            AmountOfTokensCollected = Packet.CurrentCount;

            m_ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Close);
            m_ConnectedDoor.m_locks.m_intOpenDoor.SetActive(false);
            m_ConnectedDoor.m_locks.m_intCustomMessage.m_message = m_ConnectedData.DoorLockdownMessage;
            m_ConnectedDoor.m_locks.m_intCustomMessage.SetActive(true);

            List<TokenSetting> Positions = m_ConnectedData.Layouts[Packet.CollectedOrbIndex].TokenPositions;
            for (int i = 0; i < Positions.Count; i++)
            {
                // The asset must already be loaded through GTFO-API under PrefabToSpawn. The copy
                // is parented to the door so it is cleaned up with the level.
                GameObject Token = UnityEngine.Object.Instantiate<GameObject>(AssetAPI.GetLoadedAsset<GameObject>(m_ConnectedData.PrefabToSpawn));
                Token.transform.SetParent(m_ConnectedDoor.gameObject.transform);
                Token.transform.position = Positions[i].TokenPosition;
                Token.transform.eulerAngles = Positions[i].TokenRotation;
                Token.transform.localScale = Positions[i].TokenScale;
                SpawnedTokens.Add(Token);

                // The trigger script goes on the object that holds the collider.
                GameObject ColliderObject = m_ConnectedData.ColliderLocatedInChild ? Token.transform.FindChild(m_ConnectedData.ChildColliderPath).gameObject : Token;
                ColliderObject.AddComponent<SecurityTokenScript>().Setup(this, Positions[i], i);
            }

            UpdateGUI();
            PluginSetup.logSource.LogDebug($"Security token lockdown on {PublicName} with layout {Packet.CollectedOrbIndex}");
        }

        /// <summary>
        /// Counts one collected token. The same orb is reported by the local trigger and by the
        /// other players' packets, so an orb that is already hidden is not counted again.
        /// </summary>
        public void SyncCountIncrease(PublicStructClass.SecurityTokenStruct Packet)
        {
            if (!SpawnedTokens[Packet.CollectedOrbIndex].activeInHierarchy)
            {
                return;
            }
            SpawnedTokens[Packet.CollectedOrbIndex].SetActive(false);
            AmountOfTokensCollected++;
            UpdateGUI();
            PluginSetup.logSource.LogDebug($"Security token {Packet.CollectedOrbIndex} collected on {PublicName}: {AmountOfTokensCollected}/{m_ConnectedData.AmountOfTokensToCollect}");

            if (AmountOfTokensCollected >= m_ConnectedData.AmountOfTokensToCollect && !LockdownFinished)
            {
                LockdownFinished = true;
                m_ConnectedDoor.m_locks.m_intCustomMessage.SetActive(false);
                m_ConnectedDoor.m_locks.m_intOpenDoor.SetActive(true);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
                GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false, true);
                if (m_ConnectedDoor.LastStatus != eDoorStatus.Open && m_ConnectedDoor.LastStatus != eDoorStatus.Destroyed)
                {
                    m_ConnectedDoor.m_sync.AttemptDoorInteraction(eDoorInteractionType.Open);
                }
            }
        }

        /// <summary>
        /// Shows UIMessage with the progress, for example "COLLECT THE TOKENS 2 / 5".
        /// </summary>
        public void UpdateGUI()
        {
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true, true);
            GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle($"{m_ConnectedData.UIMessage} <color=orange>{AmountOfTokensCollected}</color> / <color=orange>{m_ConnectedData.AmountOfTokensToCollect}</color>");
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
        }
    }
}
