/*
 * Runs an oxygen meter for the local player. Each in-level frame it reads the oxygen settings on
 * the zone the player stands in, drains or refills the level at rates from the main config, and
 * shows the level on a HUD bar copied from the infection bar. Setup must run first: it binds the
 * local agent, fills the meter and hooks the revive callbacks. When the level reaches zero, a
 * coroutine cracks the visor over 3.5 seconds and then deals damage equal to max health. A revive
 * restarts the meter at 15 percent, and voice lines play at most once per 90 seconds, chosen by
 * how low the oxygen is.
 */
using System.Collections;
using BepInEx.Unity.IL2CPP;
using BepInEx.Unity.IL2CPP.Utils;
using Enemies;
using GameData;
using LevelGeneration;
using Player;
using ExtraSettings.ConfigFiles;
using TMPro;
using UnityEngine;
using ExtraSettings.ZoneManagement;

namespace ExtraSettings.GameScripts;

public class PlayerOxygenManager : MonoBehaviour
{

    public LG_Zone m_CurrentZone = null;
    public PlayerAgent m_playerAgent = null;
    public OxygenConfigSecondary m_zoneinfo;

    /// <summary>
    /// Fraction from 0 to 1. It is capped at 1 in Update but can dip below 0 on the frame that
    /// starts the death sequence.
    /// </summary>
    public float m_currentOxygenLevels;
    public TextMeshPro m_statusText;
    public bool m_ShowGUI;

    public OxygenConfigMain m_mainData;
    public SpriteRenderer m_AirBar1 = null;
    public SpriteRenderer m_AirBar2 = null;

    public bool m_StartDeathSequence;
    /// <summary>
    /// Seconds between voice lines. It also delays the first line, because Setup stamps the timer
    /// with the current time.
    /// </summary>
    public float m_dialogueTimer = 90f;
    public bool m_OxygenActive;
    public float m_dialogueUpdateTimer;
    public Color m_airBarLow = new Color(0.6118f, 1f, 0.8863f, 0.5f);
    public Color m_airBarHigh = new Color(0.1294f, 0.4392f, 0.349f, 0.25f);

    /// <summary>
    /// Always binds to the local player agent and starts at full oxygen; the HUD is built by the
    /// first Update in level. Both revive callbacks restart the oxygen through OnRevive.
    /// </summary>
    public void Setup(OxygenConfigMain data)
    {
        m_mainData = data;
        m_playerAgent = PlayerManager.GetLocalPlayerAgent();
        m_currentOxygenLevels = 1.0f;
        m_ShowGUI = true;
        m_OxygenActive = true;
        m_StartDeathSequence = false;
        m_dialogueUpdateTimer = Clock.Time;
        m_playerAgent.Damage.OnRevive += (System.Action<PlayerAgent>)HandleRevive;
        m_playerAgent.Damage.OnReviveOther += (System.Action<PlayerAgent>)HandleReviveOther;
    }

    public void UpdateGUI()
    {
        SetAirBar(m_AirBar1, m_currentOxygenLevels);
        SetAirBar(m_AirBar2, m_currentOxygenLevels);
        m_statusText.SetText("Oxygen Levels: <color=orange>" + (m_currentOxygenLevels * 100f).ToString("N0") + "%</color>");
        m_statusText.ForceMeshUpdate();
    }

    private void HandleRevive(PlayerAgent agent) => OnRevive();

    private void HandleReviveOther(PlayerAgent agent) => OnRevive();

    public void OnRevive()
    {
        m_playerAgent.FPSCamera.HUDGlassShatter.SetGlassShatterProgression(0.0f);
        CellSound.SetGlobalRTPCValue(AK.GAME_PARAMETERS.VISOR_STRANGLE_SEQUENCE, 0.0f);
        CellSound.SetGlobalRTPCValue(AK.GAME_PARAMETERS.SOUND_EFFECT_MUFFLE, 0.0f);

        m_OxygenActive = true;
        // Restarts below full. For example, with OxygenDecrease at 0.01 per second, a draining
        // zone leaves 15 seconds before the next death sequence.
        m_currentOxygenLevels = 0.15f;
        m_StartDeathSequence = false;
    }

    public IEnumerator DeathSequence()
    {
        m_playerAgent.FPSCamera.HUDGlassShatter.SetGlassShatterProgression(0.2f);
        m_playerAgent.Sound.Post(AK.EVENTS.VISOR_CRACK, true);
        PlayerDialogManager.WantToStartDialogForced(104U, m_playerAgent);
        // Scales the shatter progression to 0–100 for both sound parameters.
        float shatterPercent = m_playerAgent.FPSCamera.HUDGlassShatter.ShatterProgression * 100f;
        CellSound.SetGlobalRTPCValue(AK.GAME_PARAMETERS.VISOR_STRANGLE_SEQUENCE, shatterPercent);
        CellSound.SetGlobalRTPCValue(AK.GAME_PARAMETERS.SOUND_EFFECT_MUFFLE, shatterPercent);
        yield return new WaitForSeconds(0.5f);
        m_playerAgent.FPSCamera.HUDGlassShatter.SetGlassShatterProgression(0.4f);
        m_playerAgent.Sound.Post(AK.EVENTS.VISOR_CRACK, true);
        yield return new WaitForSeconds(1f);
        m_playerAgent.FPSCamera.HUDGlassShatter.SetGlassShatterProgression(0.6f);
        m_playerAgent.Sound.Post(AK.EVENTS.VISOR_CRACK, true);
        yield return new WaitForSeconds(2f);
        m_playerAgent.FPSCamera.HUDGlassShatter.SetGlassShatterProgression(1f);
        // Damage equal to HealthMax lands 3.5 seconds after the start (0.5 + 1 + 2 seconds); the
        // final wait comes after it and changes nothing.
        m_playerAgent.Damage.FallDamage(m_playerAgent.Damage.HealthMax);
        yield return new WaitForSeconds(3.0f);
    }

    public void UpdatePlayerDialogue()
    {
        float timeSinceLastLine = Clock.Time - m_dialogueUpdateTimer;

        if (timeSinceLastLine > m_dialogueTimer)
        {
            // The bands share their edges and the first match wins: 0.25 plays 101 and 0.1 plays
            // 102. Above 0.5 nothing plays, but the timer still resets, so the next chance is
            // another full interval away.
            if (m_currentOxygenLevels <= 0.5f && m_currentOxygenLevels >= 0.25f)
                PlayerDialogManager.WantToStartDialogForced(101U, m_playerAgent);
            else if (m_currentOxygenLevels <= 0.25f && m_currentOxygenLevels >= 0.1f)
                PlayerDialogManager.WantToStartDialogForced(102U, m_playerAgent);
            else if (m_currentOxygenLevels <= 0.1f)
                PlayerDialogManager.WantToStartDialogForced(103U, m_playerAgent);

            m_dialogueUpdateTimer = Clock.Time;
        }
    }

    public void SetAirBar(SpriteRenderer bar, float val)
    {
        // Width scales linearly with val, and height lerps from the bar's minimum height to the
        // infection bar's maximum. For example, val 0.5 gives half the infection bar width.
        bar.size = new Vector2(val * GuiManager.PlayerLayer.m_playerStatus.m_infectionWidth, Mathf.Lerp(GuiManager.PlayerLayer.m_playerStatus.m_barHeightMin, GuiManager.PlayerLayer.m_playerStatus.m_infectionHeightMax, val));
        bar.color = Color.Lerp(m_airBarLow, m_airBarHigh, val);
    }

    public void Update()
    {
        if (GameStateManager.CurrentStateName == eGameStateName.InLevel)
        {
            m_CurrentZone = m_playerAgent.CourseNode.m_zone;
            // Re-read every frame, so walking into another zone switches between draining and
            // refilling at once.
            m_zoneinfo = m_CurrentZone.gameObject.GetComponent<ZoneOxygenSettings>().m_ZoneInfo;
            if (m_ShowGUI)
            {
                // Built on the first in-level frame only, since m_ShowGUI is then cleared. The
                // copy keeps the infection bar's left and right fill sprites, and both are driven
                // by the same value.
                GameObject airBarObject = GameObject.Instantiate(GuiManager.PlayerLayer.m_playerStatus.gameObject.transform.FindChild("InfectionBar").gameObject);
                airBarObject.transform.SetParent(GuiManager.PlayerLayer.m_playerStatus.transform, false);
                airBarObject.transform.localPosition = new Vector3(-222.0679f, -3.2325f, 0.0f);
                m_AirBar1 = airBarObject.transform.FindChild("InfectionFill Left/InfectionFill").gameObject.GetComponent<SpriteRenderer>();
                m_AirBar2 = airBarObject.transform.FindChild("InfectionFill Right/InfectionFill").gameObject.GetComponent<SpriteRenderer>();
                m_statusText = GameObject.Instantiate(GuiManager.PlayerLayer.m_objectiveTimer.m_titleText);
                m_statusText.gameObject.transform.SetParent(airBarObject.transform, false);
                m_statusText.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                m_statusText.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                m_AirBar1.enabled = true;
                m_AirBar2.enabled = true;
                m_statusText.enabled = true;
                m_ShowGUI = false;
            }

            // While the player is downed the level neither drains nor refills, but dialogue and
            // the HUD keep updating.
            if (m_playerAgent.Locomotion.m_currentStateEnum != PlayerLocomotion.PLOC_State.Downed)
            {
                // Rates are per second, so an OxygenDecrease of 0.01 empties a full meter in 100
                // seconds.
                if (m_zoneinfo.DecreaseOxygen && m_OxygenActive)
                    m_currentOxygenLevels -= m_mainData.OxygenDecrease * Time.deltaTime;
                else if (!m_zoneinfo.DecreaseOxygen && m_OxygenActive)
                    m_currentOxygenLevels += m_mainData.OxygenGain * Time.deltaTime;

                // m_StartDeathSequence stops the coroutine from starting twice. Clearing
                // m_OxygenActive freezes the level until OnRevive sets it again.
                if (m_currentOxygenLevels <= 0.0f && !m_StartDeathSequence)
                {
                    this.StartCoroutine(DeathSequence());
                    m_OxygenActive = false;
                    m_StartDeathSequence = true;
                }

                if (m_currentOxygenLevels > 1.0f)
                    m_currentOxygenLevels = 1.0f;
            }
            UpdatePlayerDialogue();
            UpdateGUI();
        }
    }
}
