/*
 * Drives a collectible security token orb. Setup must run first: it links the orb to its manager,
 * adds the orb's game object to the manager's token list, records its index and, when configured,
 * places a point light at the orb. When a player collider enters the trigger, the orb passes a
 * packet with its door and index to the manager, then sends those details, with the count read
 * again, to lobby players over the network.
 */
using UnityEngine;
using FX_EffectSystem;
using GTFO.API;
using ExtraSettings.PluginInfo;
using ExtraSettings.ConfigFiles;
using ExtraSettings.StructFiles;

namespace ExtraSettings.GameScripts
{
    public class SecurityTokenScript : MonoBehaviour
    {
        /// <summary>
        /// Set by Setup and read on every trigger, so Setup must run before a player can touch the
        /// orb.
        /// </summary>
        public SecurityTokenManager m_ConnectedManager;
        public int m_OrbIndex;

        public void Setup(SecurityTokenManager Manager, TokenSetting ConfigData, int CurrentIndex)
        {
            m_ConnectedManager = Manager;
            Manager.SecurityTokens.Add(this.gameObject);
            m_OrbIndex = CurrentIndex;

            // A light is requested only when the config asks for one; if allocation fails, the orb
            // simply has no light.
            if (ConfigData.HasFXLight && FX_Manager.TryAllocateFXLight(out FX_EffectSystem.FX_PointLight LightData, false))
            {
                LightData.SetColor(ConfigData.LightColor);
                LightData.SetRange(ConfigData.Range);
                LightData.m_intensity = ConfigData.LightIntensity;
                // The position is copied once here, so the light stays where the orb was at setup.
                LightData.m_position = gameObject.transform.position;
                LightData.m_isOn = true;

                LightData.UpdateData();
                LightData.UpdateTransform();
                PluginSetup.logSource.LogDebug("Setting up FX_Light");
            }

            PluginSetup.logSource.LogDebug("Setting up orb with " + Manager.PublicName);
        }

        public void OnTriggerEnter(Collider other)
        {
            PluginSetup.logSource.LogDebug(other.gameObject.name);
            // The negated conjunction is true when the layer is either player layer, the local
            // mover or a synced player.
            if (!(other.gameObject.layer != LayerManager.LAYER_PLAYER_MOVER && other.gameObject.layer != LayerManager.LAYER_PLAYER_SYNCED) || other.gameObject.layer == LayerManager.MASK_AGENT)
            {
                PublicStructClass.SecurityTokenStruct Packet = new PublicStructClass.SecurityTokenStruct
                {
                    DoorZoneIndex = (int)m_ConnectedManager.m_ConnectedData.DoorZoneIndex,
                    DoorLayer = (int)m_ConnectedManager.m_ConnectedData.DoorLayerType,
                    DoorDimensionIndex = (int)m_ConnectedManager.m_ConnectedData.DoorDimension,
                    CurrentCount = m_ConnectedManager.AmountOfTokensCollected,
                    CollectedOrbIndex = m_OrbIndex
                };

                // The local packet's count was read before this call; the network packet below
                // reads the count again after it, so it carries whatever value the manager holds
                // now.
                m_ConnectedManager.SyncCountIncrease(Packet);

                PublicStructClass.SecurityTokenStruct SyncPacket = new PublicStructClass.SecurityTokenStruct
                {
                    DoorZoneIndex = (int)m_ConnectedManager.m_ConnectedData.DoorZoneIndex,
                    DoorLayer = (int)m_ConnectedManager.m_ConnectedData.DoorLayerType,
                    DoorDimensionIndex = (int)m_ConnectedManager.m_ConnectedData.DoorDimension,
                    CurrentCount = m_ConnectedManager.AmountOfTokensCollected,
                    CollectedOrbIndex = m_OrbIndex
                };

                NetworkAPI.InvokeEvent("Sync_Security_Token_Count", SyncPacket, ReactorLightsOff.Patches.GameStateManager_Update_Postfix.PlayersInLobby, SNetwork.SNet_ChannelType.GameOrderCritical);
            }
        }
    }
}
