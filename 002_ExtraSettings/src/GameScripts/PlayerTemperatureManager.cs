/*
 * Tracks a suit temperature for the local player in zones that carry a ZoneTemperatureScript. Each
 * in-level frame, the zone's heat level is subtracted and the player's movement state adds heat,
 * at rates from the main config. The value is then matched against the configured heat ranges; a
 * range with damage enabled schedules one DealDamage call after its tick delay, and DealDamage
 * re-arms the next one. Setup must run first to bind the agent and start at 0.85, and the HUD text
 * is created on the first frame inside such a zone.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.ZoneManagement;
using LevelGeneration;
using Player;
using TMPro;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class PlayerTemperatureManager : MonoBehaviour
{
    public PlayerAgent CurrentPlayerAgent;
    public TemperatureZoneMainConfig MainPlayerInfo;
    public TemperatureZoneSecondaryConfig CurrentZoneInfo;
    public LG_Zone CurrentPlayerZone;
    /// <summary>
    /// Fraction shown as a percentage on the HUD. It is clamped to 0.005–1 before each frame's
    /// changes, so within a frame it can leave that range.
    /// </summary>
    public float CurrentBodyTemperature;
    public bool CanInvoke;

    public float CurrentBodyTemperatureUpdateInterval = 1.5f;
    public float BodyTemperatureDeviation = 0.1f;

    public TextMeshPro TemperatureText;
    public float MaxTemp = 1.0f;
    public GUIStyle TempText;
    public bool ShowGui;
    public bool CanInvokeGUI, CanInvokeDamage, CanInvokeTemp;

    /// <summary>
    /// Heat definition whose Damage value DealDamage uses. It is written only when no damage is
    /// pending, so a pending hit keeps the range it was scheduled for.
    /// </summary>
    public int Index;
    /// <summary>
    /// Last matching definition found in the most recent scan.
    /// </summary>
    public int TempPublicIndex;

    public void Setup(TemperatureZoneMainConfig CurrentData)
    {
        CurrentPlayerAgent = PlayerManager.GetLocalPlayerAgent();
        MainPlayerInfo = CurrentData;
        CurrentBodyTemperature = 0.85f;
        ShowGui = true;
        CanInvokeDamage = true;
    }

    /// <summary>
    /// Runs through Invoke after the tick delay. Re-arming at the end lets the next frame in a
    /// damaging range schedule another hit, so damage repeats every DamageTick seconds while the
    /// player stays in range.
    /// </summary>
    public void DealDamage()
    {
        CurrentPlayerAgent.Damage.FallDamage(MainPlayerInfo.HeatDefinitions[Index].Damage);
        GuiManager.PlayerLayer.m_playerStatus.StopWarning(true, new PUI_LocalPlayerStatus.WarningColors
        {
            healthBad = GuiManager.PlayerLayer.m_playerStatus.m_healthBad,
            healthBadPulse = GuiManager.PlayerLayer.m_playerStatus.m_healthBadPulse,
            healthWarningDark = GuiManager.PlayerLayer.m_playerStatus.m_healthWarningDark,
            healthWarningBright = GuiManager.PlayerLayer.m_playerStatus.m_healthWarningBright
        });
        CanInvokeDamage = true;
    }

    public void UpdateGui()
    {
        TemperatureText.SetText("SUIT TEMP: <color=orange>" + (CurrentBodyTemperature * 100f).ToString("N0") + "%</color>");
        TemperatureText.ForceMeshUpdate();
    }

    public void OnDestroy()
    {
        if (TemperatureText != null) Destroy(TemperatureText.gameObject);
        ExtraSettings.PluginInfo.PluginSetup.logSource.LogError("Player Temperature Manager OnDestroy() called");
    }

    public void Update()
    {
        if (GameStateManager.CurrentStateName == eGameStateName.InLevel)
        {
            CurrentPlayerZone = CurrentPlayerAgent.CourseNode.m_zone;
            if (CurrentPlayerZone.gameObject.GetComponent<ZoneTemperatureScript>())
            {
                ZoneTemperatureScript InfoToSee = CurrentPlayerZone.gameObject.GetComponent<ZoneTemperatureScript>();
                // The text is built on the first frame in a temperature zone, so it exists by the
                // time UpdateGui runs below.
                if (ShowGui)
                {
                    TemperatureText = GameObject.Instantiate(GuiManager.PlayerLayer.m_objectiveTimer.m_titleText);
                    TemperatureText.transform.SetParent(GuiManager.PlayerLayer.m_playerStatus.gameObject.transform, false);
                    TemperatureText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5, 8);
                    TemperatureText.gameObject.transform.localPosition = new Vector3(268.2203f, 25.3799f, 0f);
                    TemperatureText.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                    CanInvokeGUI = true;
                    ShowGui = false;
                }

                // Clamps run before this frame's changes, not after them.
                if (CurrentBodyTemperature <= 0.001)
                    CurrentBodyTemperature = 0.005f;

                if (CurrentBodyTemperature >= 1f)
                    CurrentBodyTemperature = 1f;

                // Example: HeatLevel 0.02 with no standing gain takes 0.85 down to 0.65 after 10
                // seconds of standing.
                CurrentBodyTemperature -= InfoToSee.CurrentData.HeatLevel * Time.deltaTime;

                switch (CurrentPlayerAgent.Locomotion.m_currentStateEnum)
                {
                    case PlayerLocomotion.PLOC_State.Stand:
                        CurrentBodyTemperature += MainPlayerInfo.StandingActionHeatGained * Time.deltaTime;
                        break;

                    case PlayerLocomotion.PLOC_State.Crouch:
                        // Speed is the move delta per fixed step, compared against the midpoint of
                        // walk and run speed. For example, walk 2 and run 6 give 4, so moving
                        // faster than 4 adds sprint heat on top of crouch heat.
                        if (CurrentPlayerAgent.Locomotion.LastMoveDelta.magnitude / Clock.FixedDelta <= (CurrentPlayerAgent.PlayerData.walkMoveSpeed + CurrentPlayerAgent.PlayerData.runMoveSpeed) * 0.5)
                        {
                            CurrentBodyTemperature += MainPlayerInfo.CrouchActionHeatGained * Time.deltaTime;
                        }
                        else
                        {
                            CurrentBodyTemperature += (MainPlayerInfo.CrouchActionHeatGained + MainPlayerInfo.SprintActionHeatGained) * Time.deltaTime;
                        }
                        break;

                    case PlayerLocomotion.PLOC_State.Run:
                        CurrentBodyTemperature += MainPlayerInfo.SprintActionHeatGained * Time.deltaTime;
                        break;

                    case PlayerLocomotion.PLOC_State.Jump:
                        if (CurrentPlayerAgent.Locomotion.LastMoveDelta.magnitude / Clock.FixedDelta <= (CurrentPlayerAgent.PlayerData.walkMoveSpeed + CurrentPlayerAgent.PlayerData.runMoveSpeed) * 0.5)
                        {
                            CurrentBodyTemperature += MainPlayerInfo.JumpActionHeatGained * Time.deltaTime;
                        }
                        else
                        {
                            CurrentBodyTemperature += (MainPlayerInfo.JumpActionHeatGained + MainPlayerInfo.SprintActionHeatGained) * Time.deltaTime;
                        }
                        break;

                    // Downed sets a fixed value each frame instead of adding to it; states without
                    // a case add no activity heat.
                    case PlayerLocomotion.PLOC_State.Downed:
                        CurrentBodyTemperature = 0.75f;
                        break;

                    case PlayerLocomotion.PLOC_State.ClimbLadder:
                        CurrentBodyTemperature += MainPlayerInfo.LadderClimbingActionHeatGained * Time.deltaTime;
                        break;
                }
                // Every definition is scanned, so overlapping ranges each match, but damage is
                // only scheduled while none is pending.
                for (int i = 0; i < MainPlayerInfo.HeatDefinitions.Count; i++)
                {
                    if (CurrentBodyTemperature <= MainPlayerInfo.HeatDefinitions[i].HighThresholdBodyTemp && CurrentBodyTemperature >= MainPlayerInfo.HeatDefinitions[i].LowThresholdBodyTemp)
                    {
                        TempPublicIndex = i;
                        if (MainPlayerInfo.HeatDefinitions[i].DealDamage && CanInvokeDamage)
                        {
                            Index = i;
                            GuiManager.PlayerLayer.m_playerStatus.StartHealthWarning(0.8f, 0.3f, 0f, false);
                            // The health warning starts now and DealDamage stops it when the
                            // delayed hit lands.
                            Invoke(nameof(DealDamage), MainPlayerInfo.HeatDefinitions[i].DamageTick);
                            CanInvokeDamage = false;
                        }
                    }
                }
                UpdateGui();
            }
        }
    }
}
