/*
 * Runs a seated-in-the-elevator countdown that ends the expedition. Setup stores the cage and
 * config, disables the cage's enter interaction and publishes itself through the static Current.
 * The first OnTriggerInteraction starts the countdown and sends a start event to the lobby. While
 * the countdown runs, the master's Update lowers m_Timer every frame, broadcasts the remaining
 * time and draws it on the objective timer. At zero the master completes locally and broadcasts
 * completion. OnCheckPointReset restores the full timer and, if the main objective is still open,
 * hides the cage again.
 */
using System.Collections;
using BepInEx.Unity.IL2CPP.Utils;
using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using GTFO.API;
using LevelGeneration;
using Player;
using ReactorLightsOff.Patches;
using SNetwork;
using UnityEngine;
using static ExtraSettings.StructFiles.PublicStructClass;

namespace ExtraSettings.GameScripts;

public class GetBackToElevatorController : MonoBehaviour
{
    /// <summary>
    /// Overwritten by every Setup, so only the most recently set up controller is reachable this
    /// way.
    /// </summary>
    public static GetBackToElevatorController Current;

    public ElevatorCage? m_ConnectedCage;
    public Interact_EnterElevator? m_InteractElevator;

    public BackToElevatorMainConfig? m_ConnectedData;

    public bool ShowCountdown;
    public float m_Timer;
    public bool IsPlayerSeated;
    public bool HasBeenReset;

    public void Setup(ElevatorCage cage, BackToElevatorMainConfig Data)
    {
        m_ConnectedCage = cage;
        m_InteractElevator = cage.m_interactEnter;
        m_ConnectedData = Data;
        ShowCountdown = false;
        IsPlayerSeated = false;
        // Seconds remaining, counted down by Update on the master only.
        m_Timer = Data.CountdownTimer;
        Current = this;
        HasBeenReset = false;

        m_InteractElevator.SetActive(false);
        PluginSetup.logSource.LogDebug("Setting up Controller");
    }

    public void OnWinConditionsActivate()
    {
        this.StartCoroutine(MovementPathElevatorZone());
    }

    public IEnumerator MovementPathElevatorZone()
    {
        m_ConnectedCage.gameObject.transform.position =
            Vector3.MoveTowards(m_ConnectedCage.gameObject.transform.position,
                new Vector3(0f, 0f, 0f), 1f * Time.deltaTime);
        // The puzzle interaction is attempted at each of the two steps, which are 11 seconds
        // apart.
        ElevatorShaftLanding.Current.m_puzzle.AttemptInteract((eChainedPuzzleInteraction)2);
        yield return new WaitForSeconds(11);

        m_ConnectedCage.gameObject.transform.position =
            Vector3.MoveTowards(m_ConnectedCage.gameObject.transform.position,
                new Vector3(0f, -0.3527f, 5.7345f), 1f * Time.deltaTime);
        ElevatorShaftLanding.Current.m_puzzle.AttemptInteract((eChainedPuzzleInteraction)2);
        yield return new WaitForSeconds(3);

        // Reached about 14 seconds after the coroutine starts, once both waits have passed.
        ElevatorRide.Cage.m_animator.Play("ElevatorLanding_Dropoff");
    }

    public void OnCheckPointReset()
    {
        ShowCountdown = false;
        m_Timer = m_ConnectedData.CountdownTimer;

        // The cage is only moved up and hidden when the main layer objective is incomplete;
        // otherwise it keeps its current position and state.
        if (!WardenObjectiveManager.Current
                .CheckWardenObjectiveCompleted(LG_LayerType.MainLayer))
        {
            m_ConnectedCage.gameObject.transform.position = new Vector3(0f, 15f, 0f);
            m_ConnectedCage.gameObject.SetActive(false);
        }

        HasBeenReset = true;
    }

    public void OnTriggerInteraction()
    {
        IsPlayerSeated = true;

        // Only the first seated trigger sends the start event; later triggers only mark the local
        // player as seated.
        if (!ShowCountdown)
        {
            ShowCountdown = true;
            NetworkAPI.InvokeEvent("Sync_Elevator_Countdown", new ElevatorSync { TimerStarted = true },
                GameStateManager_Update_Postfix.PlayersInLobby);
        }
    }

    public void CompleteExpedition(ulong senderId, DummyStruct Packet)
    {
        // A local player who is not seated takes 10000 fall damage. The state change follows 2.5
        // seconds later through Unity's name-based Invoke.
        if (!IsPlayerSeated) PlayerManager.GetLocalPlayerAgent().Damage.FallDamage(10000f);

        Invoke("ActuallyCompleteExpedition", 2.5f);
        ShowCountdown = false;
    }

    public void ActuallyCompleteExpedition()
    {
        GameStateManager.ChangeState((eGameStateName)14);
    }

    public void OnClientReceived(ulong senderId, ElevatorSync Packet)
    {
        // A packet can only switch the countdown on; a false TimerStarted leaves the current value
        // in place.
        if (!ShowCountdown) ShowCountdown = Packet.TimerStarted;
    }

    public void UpdateGUIClient(ulong senderId, TimeSync Packet)
    {
        // Any inactive packet, or a packet received outside InLevel, hides the timer.
        if (Packet.TimerActive && GameStateManager.CurrentStateName is eGameStateName.InLevel)
        {
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(true);
            GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle(m_ConnectedData.UIMessage);
            GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerText(Packet.Time, Packet.Time, Color.yellow);
        }
        else
        {
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
        }
    }

    public void Update()
    {
        if (GameStateManager.CurrentStateName is eGameStateName.InLevel && ShowCountdown && SNet.IsMaster)
        {
            var packet = new TimeSync();

            // The compound assignment both lowers the field and yields the new value. For example,
            // 30 with a deltaTime of 0.02 gives 29.98, which is sent and shown.
            var timeRem = m_Timer -= 1f * Time.deltaTime;


            packet.TimerActive = true;
            packet.Time = timeRem;

            NetworkAPI.InvokeEvent("Sync_Elevator_Timer", packet, GameStateManager_Update_Postfix.PlayersInLobby);

            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(true);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(true);
            GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerTitle(m_ConnectedData.UIMessage);
            GuiManager.PlayerLayer.m_objectiveTimer.UpdateTimerText(timeRem, timeRem, Color.yellow);

            // Once the timer reaches zero the master runs the completion itself and tells the
            // others. Clearing ShowCountdown stops further decrements and broadcasts.
            if (m_Timer <= 0f)
            {
                CompleteExpedition(0, new DummyStruct());

                NetworkAPI.InvokeEvent("Sync_Elevator_Complete", new DummyStruct(),
                    GameStateManager_Update_Postfix.PlayersInLobby);
                ShowCountdown = false;
            }
        }

        // In either of these two states the timer UI is hidden and both flags are cleared, so
        // nothing carries over into the next countdown.
        if (GameStateManager.CurrentStateName is (eGameStateName)15 or (eGameStateName)5)
        {
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerActive(false);
            GuiManager.PlayerLayer.m_objectiveTimer.SetTimerTextEnabled(false);
            ShowCountdown = false;
            IsPlayerSeated = false;
        }

        if (IsPlayerSeated && GameStateManager.CurrentStateName is eGameStateName.InLevel)
        {
            // Every frame in level, a seated local player's health is set back to 25.
            PlayerManager.GetLocalPlayerAgent().Damage.Health = 25f;
        }
    }
}
