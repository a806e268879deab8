/*
 * Plays a short reactor-alarm warning sequence on the shared menu sound player,
 * CM_PageBase.s_sound. StartAudio runs PlaySounds as a Unity coroutine, so the object must be
 * active for the sequence to run.
 */
using System.Collections;
using ExtraSettings.Patches;
using Il2CppInterop.Runtime.Attributes;
using UnityEngine;
using BepInEx.Unity.IL2CPP.Utils;
using BepInEx.Unity.IL2CPP;
using CellMenu;
using AK;
using ExtraSettings.ConfigFiles;

namespace ExtraSettings.GameScripts;
public class AudioPlayerOnStartup : MonoBehaviour
{
    public void StartAudio()
    {
        StartCoroutine(PlaySounds());
    }
    public IEnumerator PlaySounds()
    {
        // Each Stop before a Post cuts off the previous alarm, so only one plays at a time. The
        // waits add up to 0.5 + 0.5 + 0.75 × 4 = 4 seconds.
        CM_PageBase.s_sound.Stop();
        yield return new WaitForSeconds(0.5f);
        CM_PageBase.s_sound.Post(EVENTS.REACTOR_ALARM_WARNING_1, true);
        yield return new WaitForSeconds(0.5f);
        CM_PageBase.s_sound.Stop();
        CM_PageBase.s_sound.Post(EVENTS.REACTOR_ALARM_WARNING_1, true);
        yield return new WaitForSeconds(0.75f);
        CM_PageBase.s_sound.Stop();
        CM_PageBase.s_sound.Post(EVENTS.REACTOR_ALARM_WARNING_2, true);
        yield return new WaitForSeconds(0.75f);
        CM_PageBase.s_sound.Stop();
        CM_PageBase.s_sound.Post(EVENTS.REACTOR_ALARM_WARNING_3, true);
        yield return new WaitForSeconds(0.75f);
        CM_PageBase.s_sound.Stop();
        CM_PageBase.s_sound.Post(EVENTS.REACTOR_ALARM_WARNING_3, true);
        yield return new WaitForSeconds(0.75f);
    }
}
