// Stand-in for the host: the game's data (GameData): the data blocks that the plugins look up by
// id (each block type keeps its own list, which the stand-in game fills), the warden event data,
// the data enums, and GameDataInit whose ReInitialize is the data hot reload.
using System.Runtime.CompilerServices;
using LevelGeneration;
using Localization;
using UnityEngine;

namespace GameData
{
    public class GameDataBlockBase<T> where T : GameDataBlockBase<T>
    {
        public static readonly List<T> Blocks = new();

        public uint persistentID { get; set; }
        public string name { get; set; }

        public static T GetBlock(uint persistentID) => Blocks.Find(block => block.persistentID == persistentID);

        public static T GetBlock(string name) => Blocks.Find(block => block.name == name);

        public static T[] GetAllBlocks() => Blocks.ToArray();
    }

    public class ChainedPuzzleDataBlock : GameDataBlockBase<ChainedPuzzleDataBlock>
    {
        public string PublicAlarmName { get; set; }
        public bool TriggerAlarmOnActivate { get; set; }
        /// <summary>Its bioscan's speed by the number of players in it (1 to 4).</summary>
        public float[] ScanSpeeds { get; set; }

        /// <summary>Stand-in for the puzzle's prefab: its scan moves (the instance gets a CP_BasicMovable).</summary>
        public bool IsMovable { get; set; }
    }

    public class EnemyDataBlock : GameDataBlockBase<EnemyDataBlock>
    {
        /// <summary>Stand-in for the enemy's prefab: it carries a PouncerBehaviour.</summary>
        public bool PouncerBehaviour { get; set; }
    }

    public class ArchetypeDataBlock : GameDataBlockBase<ArchetypeDataBlock>
    {
        public float DefaultReloadTime { get; set; }
        public int DefaultClipSize { get; set; }
        public float Damage { get; set; }
    }

    public class BoosterImplantDataBlock : GameDataBlockBase<BoosterImplantDataBlock> { }

    public class WardenObjectiveDataBlock : GameDataBlockBase<WardenObjectiveDataBlock>
    {
        public uint ChainedPuzzleToActive { get; set; }
    }

    /// <summary>A reactor startup wave: how long its warm-up, its wave and its wait for verify last, in seconds.</summary>
    public class ReactorWaveData
    {
        public float Warmup { get; set; } = 2f;
        public float Wave { get; set; } = 4f;
        public float Verify { get; set; } = 30f;
    }

    /// <summary>PlayerAgent.PlayerData: a player's health, movement, ammo and stamina.</summary>
    public class PlayerDataBlock : GameDataBlockBase<PlayerDataBlock>
    {
        public float health { get; set; }
        public float healthRegenStartDelayAfterDamage { get; set; }
        public float healthRegenRelMax { get; set; }
        public float healthRegenDelay { get; set; }
        public float healthRegenPerSecond { get; set; }
        public float fallDamageMinHeight { get; set; }
        public float fallDamageMaxHeight { get; set; }
        public float fallDamageMin { get; set; }
        public float fallDamageMax { get; set; }
        public float walkMoveSpeed { get; set; }
        public float runMoveSpeed { get; set; }
        public float airMoveSpeed { get; set; }
        public float crouchMoveSpeed { get; set; }
        public float ladderMoveSpeed { get; set; }
        public float walkFootstepLength { get; set; }
        public float runFootstepLength { get; set; }
        public float crouchFootstepLength { get; set; }
        public float throttleSmoothAcc { get; set; }
        public float throttleSmoothStop { get; set; }
        public float throttleSmoothVertical { get; set; }
        public float jumpVelInitial { get; set; }
        public float jumpGravityMulDefault { get; set; }
        public float jumpGravityMulButtonReleased { get; set; }
        public float jumpGravityMulAfterPeak { get; set; }
        public float jumpGravityMulFalling { get; set; }
        public float jumpVerticalVelocityMax { get; set; }
        public int AmmoStandardInitial { get; set; }
        public int AmmoStandardInitialOnDropin { get; set; }
        public int AmmoStandardMaxCap { get; set; }
        public int AmmoStandardResourcePackMaxCap { get; set; }
        public int AmmoSpecialInitial { get; set; }
        public int AmmoSpecialInitialOnDropin { get; set; }
        public int AmmoSpecialMaxCap { get; set; }
        public int AmmoSpecialResourcePackMaxCap { get; set; }
        public int AmmoClassInitial { get; set; }
        public int AmmoClassInitialOnDropin { get; set; }
        public int AmmoClassMaxCap { get; set; }
        public int AmmoClassResourcePackMaxCap { get; set; }
        public bool breathingStaminaEnabled { get; set; }
        public float StaminaTimeBeforeResting { get; set; }
        public float StaminaRegenRestingInCombat { get; set; }
        public float StaminaRegenNotRestingInCombat { get; set; }
        public float StaminaRegenRestingOutOfCombat { get; set; }
        public float StaminaRegenNotRestingOutOfCombat { get; set; }
        public bool StaminaEnableAffectMoveSpeed { get; set; }
        public float StaminaHighMovespeedModifier { get; set; }
        public float StaminaLowMovespeedModifier { get; set; }
        public float StaminaMoveSpeedCurveExponent { get; set; }
        public bool StaminaEnableAffectMeleeSpeed { get; set; }
        public float StaminaHighMeleeSpeedModifier { get; set; }
        public float StaminaLowMeleeSpeedModifier { get; set; }
        public float StaminaMeleeSpeedCurveExponent { get; set; }
        public bool StaminaUsageAffectedByDrama { get; set; }
        public float StaminaMinimumCapWhenNotInCombat { get; set; }
        public float StaminaMaximumCapWhenInCombat { get; set; }
        public float StaminaMaximumCapWhenInCombatFallRate { get; set; }
    }

    /// <summary>RundownManager.ActiveExpedition.</summary>
    public class ExpeditionInTierData
    {
        public uint LevelLayoutData { get; set; }
    }

    /// <summary>LG_ZoneSettings.m_zoneData.</summary>
    public class ExpeditionZoneData
    {
        public List<WardenObjectiveEventData> EventsOnBossDeath { get; set; } = new();
    }

    public enum eLocalZoneIndex { Zone_0, Zone_1, Zone_2, Zone_3, Zone_4, Zone_5, Zone_6, Zone_7, Zone_8, Zone_9, Zone_10, Zone_11, Zone_12, Zone_13, Zone_14, Zone_15, Zone_16, Zone_17, Zone_18, Zone_19, Zone_20 }

    public enum eWardenObjectiveEventTrigger { None, OnStart, OnMid, OnEnd }

    public enum eWardenObjectiveEventType { None, OpenSecurityDoor, UnlockSecurityDoor, AllLightsOff, AllLightsOn, PlaySound, SetFogSettings, DimensionFlashTeam, DimensionWarpTeam, SpawnEnemyWave, StopEnemyWaves, UpdateCustomSubObjective, ForceCompleteObjective }

    public enum SurvivalWaveSpawnType { InRelationToClosestAlivePlayer, InMainSpawnLocation }

    public enum EnemyGroupType { Hibernate, PureSneak, Detect, PureDetect, Patrol }

    public enum eEnemyGroupSpawnType { RandomInArea }

    public enum eEffectVolumeContents { Lights }

    public enum eEffectVolumeModification { Override }

    public class WorldEventConditionPair
    {
        public int ConditionIndex { get; set; }
        public bool IsTrue { get; set; }
    }

    public class GenericEnemyWaveData
    {
        public uint WaveSettings { get; set; }
        public uint WavePopulation { get; set; }
        public int AreaDistance { get; set; }
        public float SpawnDelay { get; set; }
        public bool TriggerAlarm { get; set; }
        public uint IntelMessage { get; set; }
    }

    public class WardenObjectiveEventData
    {
        public string WorldEventObjectFilter { get; set; }
        public WorldEventConditionPair Condition { get; set; }
        public eWardenObjectiveEventTrigger Trigger { get; set; }
        public eWardenObjectiveEventType Type { get; set; }
        public eDimensionIndex DimensionIndex { get; set; }
        public LG_LayerType Layer { get; set; }
        public eLocalZoneIndex LocalIndex { get; set; }
        public uint CustomSubObjectiveHeader { get; set; }
        public uint CustomSubObjective { get; set; }
        public float Delay { get; set; }
        public float Duration { get; set; }
        public bool ClearDimension { get; set; }
        public uint SoundID { get; set; }
        public uint SoundSubtitle { get; set; }
        public uint DialogueID { get; set; }
        public uint FogSetting { get; set; }
        public float FogTransitionDuration { get; set; }
        public uint EnemyID { get; set; }
        public Vector3 Position { get; set; }
        public int Count { get; set; }
        public bool Enabled { get; set; }
        public uint ChainPuzzle { get; set; }
        public bool UseStaticBioscanPoints { get; set; }
        public TERM_Command TerminalCommand { get; set; }
        public TERM_CommandRule TerminalCommandRule { get; set; }
        public GenericEnemyWaveData EnemyWaveData { get; set; }
        public LocalizedText WardenIntel { get; set; }
    }

    public class TerminalStartStateData
    {
        public string PasswordHintText { get; set; }
    }

    public class TerminalLogFileData
    {
        public string FileName { get; set; }
        public LocalizedText FileContent { get; set; }
    }

    public static class GameDataInit
    {
        public static int ReInitializeCount { get; private set; }

        /// <summary>The data hot reload: the game reads its data again.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReInitialize()
        {
            ReInitializeCount++;
            Console.WriteLine("game data reinitialized");
        }
    }
}
