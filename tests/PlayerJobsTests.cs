/*
 * Runs the game with one or more config files and checks the printed log for the player and
 * environment jobs. These cover body temperature, oxygen, the elevator return after a win,
 * per-character stats and traits, custom gear, the sleeper heartbeat and designer keys. All
 * configs target the shared Level. There, zone 1, behind a door, holds the only enemy, a
 * hibernating Striker, and archetype 5 and the player data block supply the unmodified numbers the
 * configs change. After() narrows the output to what follows a command, so an assertion cannot be
 * met by text from an earlier step.
 */
using Xunit;

namespace Tests;

/// <summary>The player and environment jobs (issue 9), each run in the stand-in game.</summary>
public class PlayerJobsTests
{
    const string Level = """
        { "LevelLayoutData": 100, "Zones": [ { "Zone": "Reality/MainLayer/0" },
            { "Zone": "Reality/MainLayer/1", "Door": {}, "Enemies": [ { "Id": 30, "Hibernating": true } ] } ],
          "Players": [ { "Name": "Player" }, { "Name": "Bob" } ],
          "DataBlocks": {
            "EnemyDataBlock": [ { "persistentID": 30, "name": "Striker" } ],
            "ArchetypeDataBlock": [ { "persistentID": 5, "name": "Pistol", "DefaultReloadTime": 2, "DefaultClipSize": 5, "Damage": 10 },
                                    { "persistentID": 6, "name": "Sentry" } ],
            "PlayerDataBlock": [ { "persistentID": 1, "health": 25, "walkMoveSpeed": 2.5, "runMoveSpeed": 5, "AmmoStandardInitial": 20, "AmmoStandardMaxCap": 100 } ],
            "ChainedPuzzleDataBlock": [ { "persistentID": 1, "ScanSpeeds": [1, 1.5, 2, 2.5] } ] },
          "Assets": { "assets/o2.prefab": { "Children": { "Panel/Use": { "Components": ["Interact_Timed"] } } } } }
        """;

    /// <summary>
    /// Zone 1 gets heat level 1. Below body temperature 0.5, the first definition deals 2 damage
    /// per 0.1-second tick and scales reload time by 2 and melee charge by 1.5. From 0.5 to 1, the
    /// second definition scales reload by 1.
    /// </summary>
    const string Temperature = """
        [ { "LevelID": 100, "internalEnabled": true, "SprintActionHeatGained": 2,
            "ZoneInfo": [ { "ZoneIndex": 1, "HeatLevel": 1 } ],
            "HeatDefinitions": [
              { "HighThresholdBodyTemp": 0.5, "DealDamage": true, "Damage": 2, "DamageTick": 0.1, "SlowDownReload": true,
                "SlowDownMultiplierForWeapon": 2, "SlowDownMeleeCharge": true, "SlowDownMultiplierForMelee": 1.5 },
              { "LowThresholdBodyTemp": 0.5, "HighThresholdBodyTemp": 1, "SlowDownMultiplierForWeapon": 1 } ] } ]
        """;

    /// <summary>
    /// Zone 0 refills oxygen and zone 1 drains it. Zone 1's single-use station at (110, 0, 0) is
    /// built from the level's assets/o2.prefab, whose Panel/Use child carries the Interact_Timed
    /// component the config points at.
    /// </summary>
    const string Oxygen = """
        [ { "LevelID": 100, "internalEnabled": true, "OxygenGain": 1, "OxygenDecrease": 2, "ZoneInfo": [ { "ZoneIndex": 0 },
            { "ZoneIndex": 1, "DecreaseOxygen": true, "StationPlacements": [ { "PrefabPath": "assets/o2.prefab", "ChildPathToInteraction": "Panel/Use",
              "Position": { "x": 110, "y": 0, "z": 0 }, "SetupType": 1, "AmountofUses": 1, "AmountOfOxygenGiven": 0.5 } ] } ] } ]
        """;

    const string Elevator = """[ { "LevelID": 100, "InternalEnabled": true, "CountdownTimer": 1, "UIMessage": "BACK TO THE ELEVATOR" } ]""";

    /// <summary>
    /// Only slot 0 is enabled and changes its stats and trait. The other three entries hold no
    /// changes, so Bob in slot 1 keeps the data block's values.
    /// </summary>
    const string Characters = """
        [ { "CharacterIndex": 0, "internalEnabled": true, "ChangeNonBoosterEffects": true,
            "NonBoosterEffects": { "Health": 40, "walkMoveSpeed": 3, "AmmoStandardMaxCap": 300 }, "CharacterTraits": [ { "ModifierType": 1, "Amount": 1.5 } ] },
          { "CharacterIndex": 1 }, { "CharacterIndex": 2 }, { "CharacterIndex": 3 } ]
        """;

    /// <summary>
    /// The pistol (archetype 5) gets every gear option. The sentry (archetype 6) tags on a
    /// 0.1-second ping within 15 units, hibernating enemies included.
    /// </summary>
    const string Gear = """
        [ { "ArchetypeID": 5, "NoReloadRequired": true, "InfiniteAmmo": true, "DealMoreDamageIfEnemyTagged": true, "DamageMultiplier": 3,
            "TagEnemiesOnHit": true, "FiresItem": true, "ItemIdToFire": 77, "FoamBullets": true, "AmountOfPellets": 2, "ForceApplied": 20 },
          { "ArchetypeID": 6, "isSentry": true, "SentryTagsEnemiesStatically": true, "SentryPingTime": 0.1, "DetectionRadius": 15, "CanTagHibernating": true } ]
        """;

    /// <summary>
    /// Within 10 units of enemy type 30, stamina is charged 0.1 per 0.2-second tick, and waking by
    /// proximity with heat is switched on.
    /// </summary>
    const string Sleepers = """
        [ { "EnemyID": [30], "IncreaseStaminaIfCloseBy": true, "MaximumDistanceToEnemy": 10, "DefaultStaminaCost": 0.1, "StaminaTickDelay": 0.2,
            "WakeUpOnProximity": true, "UseHeat": true, "DistanceToWakeup": 8, "MaxHeat": 1, "HeatPerTick": 10 } ]
        """;

    static string Run((string Name, string Json)[] files, params string[] commands) =>
        TestGame.RunLevel(TestGame.Custom(files), TestGame.LevelFile(Level), ["build", "enter", .. commands]);

    /// <summary>What the game printed from the first marker on (up to the next marker if given).</summary>
    static string After(string output, string marker, string until = null)
    {
        // A missing marker makes IndexOf return -1, and slicing from -1 throws, so the test fails
        // with an exception rather than a false match.
        var part = output[output.IndexOf(marker, StringComparison.Ordinal)..];
        // The search for until starts at marker.Length within the slice, so it can never match the
        // marker itself. For example, After(x, "> show player", "> show player") stops at the
        // second show player, not at offset 0.
        return until == null ? part : part[..part.IndexOf(until, marker.Length, StringComparison.Ordinal)];
    }

    [Fact]
    public void TemperatureFallsHurtsAndSlowsReloadAndMeleeUntilRunningWarmsItAndAReloadRestoresIt()
    {
        var output = Run([("TemperatureZones.json", Temperature)], "wield melee 1", "move Reality/MainLayer/1", "frames 20", "show hud", "fire",
            "wield 5", "frames 1", "show player", "checkpoint", "move Reality/MainLayer/1 Run", "frames 13", "show player", "reload", "frames 1", "show hud");

        Assert.DoesNotContain("[Error:Unity]", output);
        Assert.Contains("hud text TitleText(Clone): \"SUIT TEMP: <color=orange>45%</color>\"", output);
        // Charging the melee shows the 1.5 multiplier, while the strike line keeps the unscaled
        // 1s.
        Assert.Contains("charges Melee: full charge after 1.5s", output);
        Assert.Contains("strikes with Melee: full charge after 1s", output);
        // The reload time of 4s is the pistol's DefaultReloadTime of 2 times the cold definition's
        // SlowDownMultiplierForWeapon of 2.
        Assert.Contains("Gun_Pistol: clip 5/5, pack 20, reload time 4s", After(output, "> show player"));
        var warm = After(output, "> move Reality/MainLayer/1 Run");
        // The cold definition's damage of 2 is reported as fall damage.
        Assert.Contains("Player takes 2 fall damage", warm);
        // Running raises body temperature to 0.5 or more, where the second definition's multiplier
        // of 1 leaves the base 2s.
        Assert.Contains("reload time 2s", After(warm, "> show player"));
        // Reloading the checkpoint brings back the 45% reading taken before the run.
        Assert.Contains("SUIT TEMP: <color=orange>45%</color>", After(warm, "> reload"));
    }

    [Fact]
    public void OxygenDrainsInAirlessZonesRefillsElsewhereAndAtStationsAndRunsOutIntoDeath()
    {
        var output = Run([("Oxygen.json", Oxygen)], "move Reality/MainLayer/1 110 0 0", "frames 20", "show hud", "use oxygen", "use oxygen", "use oxygen",
            "frames 1", "show hud", "move Reality/MainLayer/0", "frames 10", "show hud", "move Reality/MainLayer/1", "frames 260", "show player");

        Assert.Contains("Oxygen Levels: <color=orange>20%</color>", output);
        Assert.Contains("InfectionFill Left/InfectionFill: width 19.99", output);
        // The station's prompt shows its single use, so after the first "use oxygen" the next two
        // are refused.
        Assert.Contains("(110.00, 0.00, 0.00): REFILL OXYGEN TANK | USES: 1", output);
        Assert.Contains("(110.00, 0.00, 0.00) cannot be used", output);
        // The station lifts the level to 66%, and ten frames back in zone 0 then refill it to 86%.
        Assert.Contains("Oxygen Levels: <color=orange>66%</color>", output);
        Assert.Contains("Oxygen Levels: <color=orange>86%</color>", output);
        // Staying 260 frames in the draining zone runs the oxygen out and downs the player at 0
        // health.
        Assert.Contains("Downed, health 0/25, stamina 1, visor shatter 1", output);
        Assert.Contains("dialogs: 104", output);
    }

    [Fact]
    public void AfterTheWinTheElevatorReturnsAndASeatedPlayerOutlivesTheCountdown()
    {
        // Before "win" the elevator refuses entry. After it, the normal win condition must not
        // fire, the elevator spawns, and boarding starts the countdown.
        var output = Run([("Elevator.json", Elevator)], "use elevator", "win", "use elevator", "frames 10", "show hud", "frames 50", "show player", "frames 130");

        Assert.Contains("the elevator cannot be entered", output);
        Assert.DoesNotContain("win condition activated", output);
        Assert.Contains("sent Sync_Elevator_Spawn {}", output);
        Assert.Contains("sent Sync_Elevator_Countdown {\"TimerStarted\":true}", After(output, "Player uses the elevator"));
        // Ten frames take the 1-second CountdownTimer down to 0.8.
        Assert.Contains("hud timer: shown, title \"BACK TO THE ELEVATOR\", time 0.8", output);
        Assert.Contains("sent Sync_Elevator_Complete {}", output);
        // The seated local player still has full health when the countdown completes and the
        // expedition succeeds.
        Assert.Contains("(slot 0, local) in Reality/MainLayer/0 area Area_A at (0.00, 0.00, 0.00): Stand, health 25/25", output);
        Assert.Contains("game state: InLevel -> ExpeditionSuccess", output);
    }

    [Fact]
    public void AClientFollowsTheElevatorPacketsAndDiesUnseated()
    {
        // The client arms the cage from the Spawn packet, shows the time from the Timer packet and
        // sends no timer itself. Having never boarded, it takes lethal fall damage after Complete,
        // while the expedition still succeeds.
        var output = Run([("Elevator.json", Elevator)], "role client", "packet Sync_Elevator_Spawn {}", "packet Sync_Elevator_Countdown {\"TimerStarted\":true}",
            "frames 5", "packet Sync_Elevator_Timer {\"TimerActive\":true,\"Time\":4.5}", "show hud", "packet Sync_Elevator_Complete {}", "frames 130");

        Assert.Contains("elevator cage: win condition armed", output);
        Assert.DoesNotContain("sent Sync_Elevator_Timer", output);
        Assert.Contains("hud timer: shown, title \"BACK TO THE ELEVATOR\", time 4.5", output);
        Assert.Contains("Player takes 10000 fall damage, health 0", output);
        Assert.Contains("game state: InLevel -> ExpeditionSuccess", output);
    }

    [Fact]
    public void TheLocalSlotsTraitsAndStatsApplyOthersComeByPacketAndTraitsClearInTheLobby()
    {
        // Builds a Booster_Sync packet for one slot. Modifier 1 is printed as Damage, matching the
        // trait's ModifierType 1.
        static string Booster(int slot, float amount) => $"packet Booster_Sync {{\"CharacterIndex\":{slot},\"BoosterEffectModifierInt\":1,\"BoosterEffectAmount\":{amount}}}";
        // The packet for slot 0 carries 9, but slot 0 is the local player, and the assertions
        // expect its own 1.5 to stay.
        var output = Run([("SpecializedCharacters.json", Characters)], "show player", Booster(1, 1.25f), Booster(0, 9), "show player", "lobby", "show player");

        Assert.Contains("sent Booster_Sync {\"CharacterIndex\":0,\"BoosterEffectModifierInt\":1,\"BoosterEffectAmount\":1.5}", output);
        Assert.Contains("player data: health 40, walkMoveSpeed 3, AmmoStandardMaxCap 300", output);
        Assert.Contains("Stand, health 40/40", output);
        Assert.Matches(@"player Bob \(slot 1\)[^\n]*health 25/25", output);
        // The backpack shows the initial 20 against the raised cap of 300.
        Assert.Contains("backpack ammo: standard 20/300", output);
        // Slicing from the first show player up to lobby, then dropping the first character, makes
        // the later After(synced, "> show player") find the second show player, the one after the
        // packets.
        var synced = After(output, "> show player", "> lobby")[1..];
        Assert.Matches(@"local\)[^\n]*\n  modifiers: Damage 1.5\n", After(synced, "> show player"));
        Assert.Matches(@"Bob[^\n]*\n  modifiers: Damage 1.25\n", After(synced, "> show player"));
        // Going back to the lobby clears the local modifiers.
        Assert.Matches(@"local\)[^\n]*\n  modifiers: none\n", After(output, "> lobby"));
    }

    [Fact]
    public void GearNeedsNoReloadHasEndlessAmmoTagsHitsTaggedHarderFiresItemsAndFoamAndItsSentryTags()
    {
        var output = Run([("CustomGear.json", Gear)], "wield 5", "fire 7", "move Reality/MainLayer/1", "hit Enemy_0", "hit Enemy_0", "sentry 6", "frames 10", "show player");

        // After 7 shots the clip is still 5/5 and the pack is infinite.
        Assert.Contains("fires 7 shot(s) with Gun_Pistol: clip 5/5, pack Infinity", output);
        // Splitting on a phrase gives one more piece than it has occurrences, so 7 means one item
        // 77 thrown per shot.
        Assert.Equal(7, output.Split("Player throws item 77").Length - 1);
        // The 14 glue globs are 7 shots times AmountOfPellets 2.
        Assert.Equal(14, output.Split("Player fires a glue glob at speed 20").Length - 1);
        // The first hit tags Enemy_0 before dealing the base 10 damage, taking it from 100 to 90.
        Assert.Contains("Enemy_0 tagged\nEnemy_0 is hit by Player for 10 damage, health 90, tagged", output);
        // The second hit lands on a tagged enemy, so 10 times DamageMultiplier 3 gives 30, taking
        // it from 90 to 60.
        Assert.Contains("Enemy_0 is hit by Player for 30 damage, health 60", output);
        Assert.Contains("Sentry_Sentry at (100.00, 0.00, 0.00): SentryGunInstance, SentryGunInstance_Firing_Bullets, BioSentryScript, sound off", output);
    }

    [Fact]
    public void NearASleeperStaminaDrainsByTheTickAndTheHeartbeatGrowsUntilItWakes()
    {
        var output = Run([("EnemyHeartBeat.json", Sleepers)], "frames 20", "show player", "move Reality/MainLayer/1 100 0 0", "frames 4", "show player", "frames 16", "show player");

        Assert.Contains("stamina 1, visor", After(output, "> show player"));
        Assert.Matches(@"heartbeat of Enemy_0: 0\.2", After(output, "> frames 4"));
        // The sleeper must not wake in the first 4 frames near it, but must wake during the next
        // 16.
        Assert.DoesNotContain("wakes up", After(output, "> frames 4", "> frames 16"));
        Assert.Contains("enemy Enemy_0 wakes up", After(output, "> frames 16"));
        Assert.Contains("stamina 0.9,", After(output, "> frames 16"));
    }

    [Fact]
    public void DesignerKeysLogLookAndPositionAfterTheCooldownAndAStoppedScanLogsItsSpeeds()
    {
        var output = Run([], "key 9", "frames 125", "move Reality/MainLayer/1 101 0 3", "key 8", "key 9", "frames 125", "key 9", "use door Reality/MainLayer/1", "scan");

        Assert.Contains("Look direction: (1.00, 0.00, 0.03)", output);
        Assert.Contains("CURRENT EULER ANGLES: (0.00, 88.30, 0.00)", output);
        // Skip(1) drops the text before the first match, so Single requires exactly one position
        // log across the three presses of key 9.
        Assert.Single(output.Split("CURRENT PLAYER POSITION").Skip(1));
        // The logged position is the one set by the move, found after the second 125-frame wait.
        Assert.Contains("Position: (101.00, 0.00, 3.00)", After(output, "ran 125 frame(s)\n> key 9"));
        // Stopping the door's scan logs the block's four ScanSpeeds, numbered from 1.
        Assert.Contains("SCAN SPEEDS: 1: 1, 2: 1.5, 3: 2, 4: 2.5", output);
    }

    [Fact]
    public void ConfigsForAnotherLevelDisabledOrForOtherGearOrEnemiesChangeNothing()
    {
        // Each file is changed in one way. Temperature and elevator move to level 101. Oxygen and
        // characters turn internalEnabled off by replacing the "true" before their next key. Gear
        // targets archetype 9, which the level lacks, and sleepers target enemy 31.
        var output = Run([("TemperatureZones.json", Temperature.Replace("100", "101")), ("Oxygen.json", Oxygen.Replace("true, \"OxygenGain", "false, \"OxygenGain")),
            ("Elevator.json", Elevator.Replace("100", "101")), ("SpecializedCharacters.json", Characters.Replace("true, \"ChangeNon", "false, \"ChangeNon")),
            ("CustomGear.json", Gear.Replace("\"ArchetypeID\": 5", "\"ArchetypeID\": 9")), ("EnemyHeartBeat.json", Sleepers.Replace("30", "31"))],
            "move Reality/MainLayer/1 100 0 0", "frames 30", "win", "use elevator", "wield 5", "fire 7", "hit Enemy_0", "show player", "show hud");

        Assert.DoesNotContain("[Error:Unity]", output);
        foreach (var effect in new[] { "SUIT TEMP", "Oxygen Levels", "Booster_Sync", "throws item", "wakes up" })
            Assert.DoesNotContain(effect, output);
        Assert.Contains("win condition activated", output);
        Assert.Contains("the elevator cannot be entered", output);
        // Without the gear config, the pistol's 5-round clip runs empty before the seventh shot.
        Assert.Contains("Gun_Pistol clicks: the clip is empty", output);
        // The trailing newline means no "tagged" may follow the 10 damage.
        Assert.Contains("Enemy_0 is hit by Player for 10 damage, health 90\n", output);
        Assert.Contains("Stand, health 25/25, stamina 1, visor shatter 0\n  modifiers: none", output);
    }

    [Fact]
    public void ASleeperWakesAtOnceOnlyWithinItsWakeUpDistance()
    {
        // The player first stands outside the 3-unit wake distance, then inside it.
        const string instant = """[ { "EnemyID": [30], "WakeUpOnProximity": true, "WakeUpInstantly": true, "DistanceToWakeup": 3 } ]""";
        var output = Run([("EnemyHeartBeat.json", instant)], "move Reality/MainLayer/1 100 0 0", "frames 2", "move Reality/MainLayer/1 104 0 4", "frames 1");

        Assert.DoesNotContain("wakes up", After(output, "> build", "> move Reality/MainLayer/1 104"));
        Assert.Contains("enemy Enemy_0 wakes up", After(output, "> move Reality/MainLayer/1 104"));
    }
}
