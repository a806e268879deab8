/*
 * Holds a power generator core tied to a reactor wave. Setup lets the core take a power cell and
 * clears the flags. On a checkpoint load, a core marked as powered is opened again for a power
 * cell and flagged as needing late setup.
 */
using BepInEx.Unity.IL2CPP.Utils;
using UnityEngine;
using LevelGeneration;
using ExtraSettings.Patches;
using ExtraSettings.ConfigFiles;

namespace ExtraSettings.GameScripts;
public class GeneratorReactorScript : MonoBehaviour
{
    public LG_PowerGenerator_Core CurrentCore;
    public LG_WardenObjective_Reactor ConnectedReactor;
    public bool HasCheckPointBeenCalled;
    public bool HasBeenPowered;
    public bool LateSetupNeeded;
    public int WaveNumberActive;
    public void Setup(LG_PowerGenerator_Core TargetedCore, LG_WardenObjective_Reactor Reactor, int waveNumber)
    {
        WaveNumberActive = waveNumber;
        ConnectedReactor = Reactor;
        TargetedCore.SetCanTakePowerCell(true);
        CurrentCore = TargetedCore;
        HasBeenPowered = false;
        HasCheckPointBeenCalled = false;
        LateSetupNeeded = false;
        Debug.Log(TargetedCore.PublicName + " Has been setup with " + Reactor.PublicName + " With wave: " + waveNumber);

    }
    public void Update()
    {

    }

    public void OnCheckPointLoaded()
    {
        HasCheckPointBeenCalled = true;
        if (HasCheckPointBeenCalled)
        {
            // HasBeenPowered is cleared after the core is reopened, so it is reopened only once
            // per time it was marked powered.
            if (HasBeenPowered)
            {
                CurrentCore.SetCanTakePowerCell(true);
                LateSetupNeeded = true;
                HasBeenPowered = false;
            }
        }
    }
}
