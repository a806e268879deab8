/*
 * A MonoBehaviour whose parameterless Setup has an empty body, so calling it changes no state.
 */
using ChainedPuzzles;
using ExtraSettings.PluginInfo;
using LevelGeneration;
using UnityEngine;
using Il2CppInterop.Runtime;
using Il2CppInterop.Runtime.Injection;
using Enemies;
using ExtraSettings.ConfigFiles;

namespace ExtraSettings.GameScripts
{
    public class TimedEventsScript : MonoBehaviour
    {

        public void Setup()
        {

        }
    } // End of class
} // End namespace
