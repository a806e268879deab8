/*
 * Makes a security door need a hack instead of opening normally. Setup stores the wave settings
 * and looks up the chained puzzle block. It then adds the door to
 * SyncingManager.HackDoorCollection and calls SetupHack. SetupHack disables the door's open
 * interaction, enables its hack interaction and attaches a new LG_GenericHackable whose success
 * opens the door's lock and whose misses make noise, sounds and optionally waves. A checkpoint
 * reload calls SetupHack and sets HasBeenReset, so the next Update in level runs SetupHack once
 * more.
 */
using System;
using AIGraph;
using AK;
using ChainedPuzzles;
using ExtraSetting.Managers;
using ExtraSettings.Managers;
using ExtraSettings.PluginInfo;
using GameData;
using LevelGeneration;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class HackSecurityDoorScript : MonoBehaviour
{
    public LG_SecurityDoor_Locks CurrentDoorLock;

    public ChainedPuzzleDataBlock PuzzleData;

    public bool spawnEnemyWaves;
    public uint SurvivalWaveSettingsID;
    public uint SurvivalWavePopulationID;
    public bool HasBeenReset;

    public void Setup(LG_SecurityDoor_Locks TargetedSecurityDoorLock, uint ChainedPuzzleID, bool spawnWave = false,
        uint survivalSettings = 0, uint survivalPopulation = 0)
    {
        CurrentDoorLock = TargetedSecurityDoorLock;
        spawnEnemyWaves = spawnWave;
        SurvivalWaveSettingsID = survivalSettings;
        SurvivalWavePopulationID = survivalPopulation;
        HasBeenReset = false;

        // The puzzle block is only used for its alarm name in the prompt and its id in the log.
        PuzzleData = GameDataBlockBase<ChainedPuzzleDataBlock>.GetBlock(ChainedPuzzleID);

        // The collection grows by one entry on every Setup call, and the new count is logged.
        SyncingManager.HackDoorCollection.Add(new HackSecurityDoorCollection
        {
            HackChainedPuzzleID = ChainedPuzzleID,
            HackSecurityDoorLock = TargetedSecurityDoorLock,
            HackSpawnWave = spawnWave,
            HackSurvivalWavePopulation = survivalPopulation,
            HackSurvivalWaveSettings = survivalSettings
        });
        PluginSetup.logSource.LogDebug(
            $"Adding to HackSecurityDoorCollection: Count: {SyncingManager.HackDoorCollection.Count}");

        SetupHack();
    }

    public void OnCheckPointReload()
    {
        SetupHack();

        HasBeenReset = true;
        PluginSetup.logSource.LogDebug("HACKDOORCHECKPOINT RELOADED:");
    }

    public void Update()
    {
        // This check runs every frame, but the reset flag lets the late setup happen only once per
        // reload.
        if (HasBeenReset && GameStateManager.CurrentStateName is eGameStateName.InLevel)
        {
            SetupHack();
            PluginSetup.logSource.LogDebug("Setting up late");
            HasBeenReset = false;
        }
    }

    public void SetupHack()
    {
        CurrentDoorLock.m_intOpenDoor.SetActive(false);
        CurrentDoorLock.m_intHack.SetActive(true);
        // Each call attaches another hackable component to the door object.
        var Hackable = CurrentDoorLock.gameObject.AddComponent<LG_GenericHackable>();
        // The sound player sits at the door's position and is stopped when the hack succeeds.
        CellSoundPlayer SoundPlayer = new CellSoundPlayer(CurrentDoorLock.transform.position);
        // Success hands off to the lock's own OnPuzzleHackIntroSolved, just as solving the door's
        // intro puzzle would.
        Hackable.OnHackSuccess += CurrentDoorLock.OnPuzzleHackIntroSolved;
        Hackable.OnHackSuccess += (Action)(() => SoundPlayer.Stop());
        Hackable.Setup();
        // Every miss makes noise at the missed node, with a radius of 9 to 12 that also reaches
        // neighbouring areas.
        Hackable.OnHackingMiss += (Action<AIG_CourseNode>)delegate(AIG_CourseNode node)
        {
            NoiseManager.MakeNoise(new NM_NoiseData
            {
                noiseMaker = null,
                node = node,
                position = node.gameObject.transform.position,
                radiusMin = 9f,
                radiusMax = 12f,
                yScale = 1f,
                type = (NM_NoiseType)1,
                includeToNeightbourAreas = true,
                raycastFirstNode = false
            });
        };
        // Through the interface cast, the door's hack interaction drives this hackable.
        CurrentDoorLock.m_intHack.Hackable = Hackable.Cast<iHackable>();
        // An alarmed door's prompt includes the alarm's public name. The other branch needs an
        // open interaction to exist, and a door with neither gets no prompt here.
        if (CurrentDoorLock.m_hasAlarm)
        {
            CurrentDoorLock.m_intHack.InteractionMessage =
                "Security Override Hack Needed<color=red> [Warning:" + this.PuzzleData.PublicAlarmName +
                "]</color>";
            Hackable.OnHackingMiss += (Action<AIG_CourseNode>)delegate(AIG_CourseNode node)
            {
                SoundPlayer.Post(EVENTS.HACKING_PUZZLE_LOCK_ALARM);
            };
        }
        else if (CurrentDoorLock.m_intOpenDoor)
        {
            CurrentDoorLock.m_intHack.InteractionMessage = "Security Override Hack Needed";
            Hackable.OnHackingMiss += (Action<AIG_CourseNode>)delegate(AIG_CourseNode node)
            {
                SoundPlayer.Post(EVENTS.HACKING_PUZZLE_LOCK_ALARM);
            };
        }

        // With waves enabled, every miss starts another survival wave near the closest alive
        // player. An alarmed door also posts the lock alarm sound from two handlers.
        if (spawnEnemyWaves)
        {
            Hackable.OnHackingMiss += (Action<AIG_CourseNode>)delegate(AIG_CourseNode node)
            {
                SoundPlayer.Post(EVENTS.HACKING_PUZZLE_LOCK_ALARM);
                SoundPlayer.Post(EVENTS.APEX_PUZZLE_START_ALARM);
                ushort id;
                Mastermind.Current.TriggerSurvivalWave(node, SurvivalWaveSettingsID, SurvivalWavePopulationID, out id,
                    SurvivalWaveSpawnType.InRelationToClosestAlivePlayer, 0f, 2f, true, false, default);
            };
        }


        PluginSetup.logSource.LogDebug("Setting up hack lock on ChainedPuzzleID: " +
                                       PuzzleData.persistentID);
    }
}
