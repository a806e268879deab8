/*
 * Runs an expedition-wide failure countdown on the master and mirrors it to the other players. The
 * master's Update decides whether the timer runs: either from level start, or once a chosen
 * layer's objective is solved. It counts TimeUntilFailure down by frame time and draws minutes and
 * seconds in a text cloned from the objective timer's title. Every in-level frame it sends a
 * TimeSync packet to the players in the lobby. At zero it ends its own level and sends a fail
 * event. UpdateClient applies the packets elsewhere, and a checkpoint reload sets hasReset for the
 * next in-level frame.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using GTFO.API;
using LevelGeneration;
using Localization;
using ReactorLightsOff.Patches;
using SNetwork;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ExtraSettings.GameScripts
{
    public class TimedExpeditionManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds left. It counts down only on the master while TimerStarted is true, and
        /// OnCheckpointReload overwrites it.
        /// </summary>
        public float TimeUntilFailure;
        public bool TimerStarted;
        public bool hasReset = false;
        public TextMeshPro TimerText;
        public ExtraSettings.ConfigFiles.TimedExpeditionMainConfig TimerSettings;
        /// <summary>
        /// Read when a reload is handled: true resumes the timer and false leaves it stopped. Setup
        /// sets it to false.
        /// </summary>
        public bool StartTimerUponReload = false;

        public static TimedExpeditionManager Current = null;

        /// <summary>
        /// Current points to whichever instance was constructed last. The IntPtr constructor is the
        /// form Il2CppInterop uses for injected types.
        /// </summary>
        public TimedExpeditionManager(IntPtr value) : base(value) { Current = this; }


        /// <summary>
        /// Must run before Update, which reads TimerSettings and TimerText. The text is a copy of
        /// the objective timer's title, placed under the player status panel at a fixed position
        /// and hidden until the timer runs.
        /// </summary>
        public void Setup(ExtraSettings.ConfigFiles.TimedExpeditionMainConfig ConfigSettings)
        {
            
            TimerStarted = false;
            StartTimerUponReload = false;
            hasReset = false;
            TimerSettings = ConfigSettings;
            TimeUntilFailure = ConfigSettings.TimeUntilFailure;

            TimerText = Instantiate(GuiManager.PlayerLayer.m_objectiveTimer.m_titleText);
            TimerText.transform.SetParent(GuiManager.PlayerLayer.m_playerStatus.gameObject.transform, false);
            TimerText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5, 8);
            TimerText.gameObject.transform.localPosition = new Vector3(5.2203f, 952.738f, 0f);
            TimerText.gameObject.SetActive(false);
        }

        public void OnDestroy()
        {
            // The cloned text lives outside this component, so it is destroyed separately.
            Destroy(TimerText.gameObject);
            Destroy(this);
            PluginSetup.logSource.LogError("Calling OnDestroy for TimedExpeditionManager!");
        }

        /// <summary>
        /// Stores the restored time. The master's next in-level Update applies StartTimerUponReload
        /// and then clears hasReset.
        /// </summary>
        public void OnCheckpointReload(float time)
        {
            TimeUntilFailure= time;
            hasReset = true;
        }

        #region Failing Expedition
        /// <summary>
        /// Ignores both arguments and moves the game to AfterLevel. The master calls it directly
        /// with 0 and an empty packet.
        /// </summary>
        public void SynExpeditionFail(ulong senderId, PublicStructClass.DummyStruct Packet)
        {
            GameStateManager.ChangeState(eGameStateName.AfterLevel);
        }
        #endregion
        public void UpdateGUI(int minutes, int seconds)
        {
            // D2 pads each value to two digits. For example, 4 minutes and 7 seconds show the
            // message, a line break, then 04:07 in orange.
            TimerText.SetText(TimerSettings.TimerMessage + ": \n<color=orange>" + minutes.ToString("D2") + ":" + seconds.ToString("D2") + "</color>");
        }

        /// <summary>
        /// Applies a TimeSync from the master. An active packet shows and refreshes the text only
        /// while in level. An inactive packet hides it in any state.
        /// </summary>
        public void UpdateClient(PublicStructClass.TimeSync Packet)
        {

            
                if (Packet.TimerActive && GameStateManager.CurrentStateName == eGameStateName.InLevel)
                {
                    TimerText.gameObject.SetActive(true);
                    UpdateGUI(Packet.Minutes, Packet.Seconds);
                }

                if (!Packet.TimerActive)
                {
                    TimerText.gameObject.SetActive(false);
                }
            
        }

        public void Update()
        {
            if (SNet.IsMaster)
            {
                // A new struct has TimerActive false, so on any frame where no branch sets it,
                // clients are told the timer is off.
                PublicStructClass.TimeSync sendPacket = new PublicStructClass.TimeSync();
                    
                
                if (GameStateManager.CurrentStateName == eGameStateName.AfterLevel)
                {
                    // TimerStarted guards this branch, so the hide and the final inactive packet
                    // happen only once after the level ends.
                    if(TimerStarted)
                    {
                        TimerText.gameObject.SetActive(false);
                        sendPacket.TimerActive = false;
                        TimerStarted = false;
                        NetworkAPI.InvokeEvent("TimedExpeditionSync", sendPacket, GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameNonCritical);
                    }

                }
                
                if (GameStateManager.CurrentStateName == eGameStateName.InLevel)
                {
                    // Handles a reload once back in level. StartTimerUponReload decides whether
                    // the restored countdown resumes or stays hidden.
                    if (hasReset)
                    {
                        

                        if (StartTimerUponReload)
                        {
                            TimerStarted = true;
                            TimerText.gameObject.SetActive(true);
                            sendPacket.TimerActive = true;
                        }
                        else
                        {
                            TimerText.gameObject.SetActive(false);
                            TimerStarted = false;
                            sendPacket.TimerActive = false;
                        }
                        

                        hasReset = false;
                    }

                    // Stops and hides the timer once the start layer's objective is done.
                    if (TimerSettings.DisableAfterObjectiveCompletion)
                    {
                        // Only the layer named by WardenObjectiveTimerStart is checked. Each case
                        // matches when that layer's status is WardenObjectiveItemSolved.
                        switch (TimerSettings.WardenObjectiveTimerStart)
                        {
                            case LG_LayerType.MainLayer when WardenObjectiveManager.CurrentState.main_status == eWardenObjectiveStatus.WardenObjectiveItemSolved:
                            case LG_LayerType.SecondaryLayer when WardenObjectiveManager.CurrentState.second_status == eWardenObjectiveStatus.WardenObjectiveItemSolved:
                            case LG_LayerType.ThirdLayer when WardenObjectiveManager.CurrentState.third_status == eWardenObjectiveStatus.WardenObjectiveItemSolved:
                                TimerText.gameObject.SetActive(false);
                                TimerStarted = false;
                                sendPacket.TimerActive = false;
                                break;
                        }
                    }
                    // With this setting off, the timer starts when the level is entered, before the
                    // countdown has begun; once stopped above or by a reload, it stays stopped.
                    if(TimerSettings.EnableTimerAfterWardenObjectiveCompletion)
                    {
                        // Starts the timer once the chosen layer's objective is solved. The
                        // !TimerStarted test keeps it from being set again on every frame while it
                        // runs.
                        switch (TimerSettings.WardenObjectiveTimerStart)
                        {
                            case (LG_LayerType.MainLayer):
                                if (WardenObjectiveManager.CurrentState.main_status == eWardenObjectiveStatus.WardenObjectiveItemSolved && !TimerStarted)
                                {
                                    PluginSetup.logSource.LogDebug("Starting timer because the main objective is complete");
                                    TimerStarted = true;
                                    sendPacket.TimerActive = true;
                                
                                }
                            break;

                            case (LG_LayerType.SecondaryLayer):
                                if (WardenObjectiveManager.CurrentState.second_status == eWardenObjectiveStatus.WardenObjectiveItemSolved && !TimerStarted)
                                {
                                    PluginSetup.logSource.LogDebug("Starting timer because the second objective is complete");
                                    TimerStarted = true;
                                    sendPacket.TimerActive = true;
                                }
                            break;

                            case (LG_LayerType.ThirdLayer):
                                if (WardenObjectiveManager.CurrentState.third_status == eWardenObjectiveStatus.WardenObjectiveItemSolved && !TimerStarted)
                                {
                                    PluginSetup.logSource.LogDebug("Starting timer because the third objective is complete");
                                    TimerStarted = true;
                                    sendPacket.TimerActive = true;
                                }
                            break;
                        }
                    }
                    else if (TimeUntilFailure == TimerSettings.TimeUntilFailure)
                    {
                        TimerStarted = true;
                        sendPacket.TimerActive = true;
                    }

                    if (TimerStarted)
                    {
                        


                        // At zero or below, the countdown is over and the fail path runs instead.
                        if (TimeUntilFailure > 0)
                        {
                            sendPacket.TimerActive = true;

                            if (!TimerText.gameObject.activeInHierarchy)
                            {
                                TimerText.gameObject.SetActive(true);
                            }
                            // Example: with 125.5 seconds left and a 0.5-second frame, time
                            // becomes 125. Minutes are floor(125/60) = 2 and seconds are floor(125
                            // - 120) = 5, shown and sent as 02:05.
                            float time = TimeUntilFailure -= 1 * Time.deltaTime;
                            int minutes = (int)MathF.Floor(time / 60);
                            int seconds = (int)MathF.Floor(time - (minutes * 60));

                            sendPacket.Time = time;
                            sendPacket.Minutes = minutes;
                            sendPacket.Seconds = seconds;

                            UpdateGUI(minutes, seconds);
                        }
                        else
                        {
                            // Fail the expedition when the timer runs out
                            SynExpeditionFail(0, new PublicStructClass.DummyStruct { });
                            // The master ends its own level through SynExpeditionFail, sends
                            // TimedExpeditionFail to the lobby, and then reports the timer as
                            // inactive.
                            NetworkAPI.InvokeEvent("TimedExpeditionFail", new PublicStructClass.DummyStruct { }, GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameNonCritical);

                            sendPacket.TimerActive = false;
                        }
                    }
                    
                    // update time to clients.
                    NetworkAPI.InvokeEvent("TimedExpeditionSync", sendPacket, GameStateManager_Update_Postfix.PlayersInLobby, SNet_ChannelType.GameNonCritical);
                }
            }
        }
    } // End of class
} // End namespace
