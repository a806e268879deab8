/*
 * Runs an oxygen refill station. Setup reads the use count and hooks the timed interaction. Each
 * completed interaction adds AmountOfOxygenGiven to the manager's current oxygen level. Infinite
 * stations always refill. Limited ones refill while uses remain and refresh the prompt with the
 * new count.
 */
using ExtraSettings.ConfigFiles;
using Player;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class OxygenRefillStationScript : MonoBehaviour
{
    public OxygenStationPlacement m_connectedData;
    public Interact_Timed m_Interact;

    public PlayerOxygenManager m_Manager;

    public int m_Uses;

    public CellSoundPlayer m_Sound;

    /// <summary>
    /// Wires the station's timed interaction, found on this object, to the oxygen manager. The
    /// use count starts at AmountofUses.
    /// </summary>
    public void Setup(OxygenStationPlacement data, PlayerOxygenManager manager)
    {
        m_connectedData = data;
        m_Manager = manager;
        m_Uses = data.AmountofUses;
        m_Interact = gameObject.GetComponent<Interact_Timed>();
        m_Sound = new CellSoundPlayer(gameObject.transform.position);
        m_Interact.InteractionMessage = UpdateInteractionString();
        // The triggering player is ignored: the refill always goes to the manager passed to Setup.
        m_Interact.OnInteractionTriggered += (System.Action<PlayerAgent>)((PlayerAgent PlayerAgent) =>
        {
            OnInteractionTriggered();
        });
    }

    public void OnInteractionTriggered()
    {
        switch (m_connectedData.SetupType)
        {
            case OxygenStationSetupType.InfiniteUses:
                m_Manager.m_currentOxygenLevels = m_Manager.m_currentOxygenLevels + m_connectedData.AmountOfOxygenGiven;
                break;
            case OxygenStationSetupType.LimitedUses:
                if (m_Uses > 0)
                {
                    m_Manager.m_currentOxygenLevels = m_Manager.m_currentOxygenLevels + m_connectedData.AmountOfOxygenGiven;
                    m_Uses--;
                    UpdateGUI();
                }
                else m_Interact.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void UpdateGUI()
    {
        m_Interact.InteractionMessage = UpdateInteractionString();
    }

    public string UpdateInteractionString()
    {
        return m_connectedData.SetupType == OxygenStationSetupType.InfiniteUses ? "REFILL OXYGEN TANK" : $"REFILL OXYGEN TANK | USES: {m_Uses}";
    }

    public void OnDestroy()
    {
        // Releases the sound player created in Setup.
        m_Sound.Recycle();
    }
}
