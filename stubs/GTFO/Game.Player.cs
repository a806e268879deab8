// Stand-in for the host: the player part of the stand-in game: the local player moving (zone,
// position, locomotion state), using the elevator and oxygen stations, wielding, firing and hitting
// with gear, placing sentries, holding keys, the win condition, and what `show player` and `show hud`
// print (players' health, stamina, stats, modifiers, gear; the HUD's timer, prompt, texts and bars).
using Gear;
using GameData;
using LevelGeneration;
using Player;
using UnityEngine;
using KeyCode = BepInEx.Unity.IL2CPP.UnityEngine.KeyCode;
using Input = BepInEx.Unity.IL2CPP.UnityEngine.Input;

namespace GTFO;

public partial class Game
{
    /// <summary>How far from an interaction the local player can use it.</summary>
    const float InteractionReach = 3f;

    readonly List<SentryGunInstance> sentries = new();

    static PlayerAgent LocalPlayer => PlayerManager.GetLocalPlayerAgent() ?? throw new InvalidOperationException("no local player: build first");

    /// <summary>
    /// `move ZONE [x y z] [STATE]`: the local player goes to the zone (its first area, or the area
    /// nearest the world position given) and keeps moving in the locomotion state (Stand, Crouch,
    /// Run, Jump, ClimbLadder, Downed), at that state's speed of the player data.
    /// </summary>
    [Command("move")]
    void Move(string[] words)
    {
        var player = LocalPlayer;
        var zone = Level.Zone(words[1]);
        var numbers = words.Skip(2).Where(w => float.TryParse(w, System.Globalization.CultureInfo.InvariantCulture, out _)).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        var position = numbers.Length >= 3 ? new Vector3(numbers[0], numbers[1], numbers[2]) : zone.m_areas[0].transform.position;
        var area = zone.m_areas.OrderBy(a => Vector3.Distance(a.transform.position, position)).First();
        // char.IsLetter guards the state name because Enum.TryParse also accepts numeric strings,
        // so without it a coordinate such as 2 would be read as a locomotion state.
        if (words.Skip(2).FirstOrDefault(w => char.IsLetter(w[0]) && Enum.TryParse<PlayerLocomotion.PLOC_State>(w, true, out _)) is string stateName)
            player.Locomotion.m_currentStateEnum = Enum.Parse<PlayerLocomotion.PLOC_State>(stateName, true);
        var data = player.PlayerData;
        // Stand, Downed and any other state fall to the default arm, so their move delta is zero.
        var speed = player.Locomotion.m_currentStateEnum switch
        {
            PlayerLocomotion.PLOC_State.Crouch => data.crouchMoveSpeed,
            PlayerLocomotion.PLOC_State.Run => data.runMoveSpeed,
            PlayerLocomotion.PLOC_State.Jump => data.airMoveSpeed,
            PlayerLocomotion.PLOC_State.ClimbLadder => data.ladderMoveSpeed,
            _ => 0f,
        };
        // The facing turns only when the target is off the player's spot on the ground plane; a
        // move to the same x and z keeps the old facing, which the move delta then follows.
        var heading = new Vector3(position.x - player.transform.position.x, 0, position.z - player.transform.position.z);
        if (heading.magnitude > 0.001f)
        {
            player.transform.rotation = Quaternion.LookRotation(heading.normalized);
            player.TargetLookDir = heading.normalized;
        }
        // The player jumps straight to the target, and LastMoveDelta only records one fixed step
        // at the state's speed: Run at speed 6 with a fixed delta of 0.02 gives 0.12 along the new
        // facing.
        player.Locomotion.LastMoveDelta = player.transform.forward * speed * Clock.FixedDelta;
        player.transform.position = position;
        player.CourseNode = area.m_courseNode;
        Level.UpdatePlayerCoverage();
        Console.WriteLine($"{player.PlayerName} moves to {ZoneName(zone)} area {area.name} at {position}, {player.Locomotion.m_currentStateEnum}");
    }

    static string ZoneName(LG_Zone zone) => $"{zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}";

    /// <summary>`use elevator`: the local player looks at the elevator cage's enter interaction and uses it, if it can be used.</summary>
    [Use("elevator")]
    void UseElevator(string[] words)
    {
        var player = LocalPlayer;
        var cage = ElevatorRide.Cage;
        if (cage == null || !cage.gameObject.activeInHierarchy || cage.m_interactEnter == null || !cage.m_interactEnter.m_isActive)
        {
            Console.WriteLine("the elevator cannot be entered");
            return;
        }
        cage.m_interactEnter.PlayerSetSelected(true, player);
        Console.WriteLine($"{player.PlayerName} uses the elevator");
        cage.m_interactEnter.TriggerInteractionAction(player);
    }

    /// <summary>`use oxygen`: the local player uses the nearest oxygen station's interaction within reach, if it is on.</summary>
    [Use("oxygen")]
    void UseOxygen(string[] words)
    {
        var player = LocalPlayer;
        var interaction = GameObject.FindObjectsOfType<Interact_Timed>()
            .Where(i => InStation(i.transform))
            .OrderBy(i => Vector3.Distance(i.transform.position, player.transform.position))
            .FirstOrDefault();
        if (interaction == null || Vector3.Distance(interaction.transform.position, player.transform.position) > InteractionReach)
        {
            Console.WriteLine("no oxygen station within reach");
            return;
        }
        if (!interaction.IsActive)
        {
            Console.WriteLine($"the oxygen station at {interaction.transform.position} cannot be used");
            return;
        }
        Console.WriteLine($"{player.PlayerName} uses the oxygen station at {interaction.transform.position}: {interaction.InteractionMessage}");
        // The station's callback is invoked at once, so no interaction time passes before it takes
        // effect.
        interaction.OnInteractionTriggered?.Invoke(player);
    }

    static bool InStation(Transform transform)
    {
        for (var t = transform; t != null; t = t.parent)
            if (t.gameObject.name == "OxygenStation")
                return true;
        return false;
    }

    /// <summary>
    /// `wield ARCHETYPE [special|class] [shotgun]` or `wield melee [MAXDAMAGETIME]`: the local player
    /// puts the wielded item away and wields a gun of that archetype (clip full) or a melee weapon.
    /// </summary>
    [Command("wield")]
    void Wield(string[] words)
    {
        var player = LocalPlayer;
        if (player.Inventory.WieldedItem is ItemEquippable old)
        {
            (old as BulletWeapon)?.m_archeType.OnUnWield();
            Console.WriteLine($"{player.PlayerName} puts away {old.name}");
            player.Inventory.WieldedItem = null;
            UnityEngine.Object.Destroy(old.gameObject);
        }
        var item = new GameObject(words[1] == "melee" ? "Melee" : $"Gun_{words[1]}");
        item.transform.SetParent(player.transform, false);
        if (words[1] == "melee")
        {
            var melee = item.AddComponent<MeleeWeaponFirstPerson>();
            melee.Owner = player;
            melee.m_chargeUp.m_maxDamageTime = words.Length > 2 ? float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) : 1f;
            player.Inventory.WieldedItem = melee;
            Console.WriteLine($"{player.PlayerName} wields {item.name}: full charge after {melee.m_chargeUp.m_maxDamageTime}s");
            return;
        }
        var data = ArchetypeDataBlock.GetBlock(uint.Parse(words[1])) ?? throw new ArgumentException($"no archetype {words[1]}");
        var gun = words.Contains("shotgun") ? item.AddComponent<Shotgun>() : item.AddComponent<BulletWeapon>();
        item.name = $"Gun_{data.name}";
        gun.Owner = player;
        gun.ArchetypeData = data;
        gun.AmmoType = words.Contains("special") ? AmmoType.Special : words.Contains("class") ? AmmoType.Class : AmmoType.Standard;
        var muzzle = new GameObject("MuzzleAlign").transform;
        muzzle.SetParent(item.transform, false);
        muzzle.localPosition = new Vector3(0, 1.5f, 0.5f);
        gun.MuzzleAlign = muzzle;
        gun.m_archeType = new BulletWeaponArchetype { m_archetypeData = data };
        gun.m_clip = gun.ClipSize;
        player.Inventory.WieldedItem = gun;
        gun.OnWield();
        Console.WriteLine($"{player.PlayerName} wields {item.name} ({data.persistentID}): {GunState(gun)}");
    }

    static string GunState(BulletWeapon gun) =>
        $"clip {gun.m_clip}/{gun.ClipSize}, pack {PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[(int)gun.AmmoType].AmmoInPack}, reload time {gun.ArchetypeData.DefaultReloadTime}s, reloads {gun.Owner.Inventory.ReloadCount}";

    /// <summary>
    /// `fire [N]`: the wielded gun fires N shots (one bullet of the clip each; an empty clip only
    /// clicks), or the melee weapon charges up (its charge state entered) and strikes (left).
    /// </summary>
    [Command("fire")]
    void Fire(string[] words)
    {
        var player = LocalPlayer;
        switch (player.Inventory.WieldedItem)
        {
            case MeleeWeaponFirstPerson melee:
                melee.m_chargeUp.Enter();
                Console.WriteLine($"{player.PlayerName} charges {melee.name}: full charge after {melee.m_chargeUp.m_maxDamageTime}s");
                melee.m_chargeUp.Exit();
                Console.WriteLine($"{player.PlayerName} strikes with {melee.name}: full charge after {melee.m_chargeUp.m_maxDamageTime}s");
                break;
            case BulletWeapon gun:
                var shots = words.Length > 1 ? int.Parse(words[1]) : 1;
                var fired = 0;
                for (; fired < shots; fired++)
                {
                    if (gun.m_clip <= 0)
                    {
                        Console.WriteLine($"{gun.name} clicks: the clip is empty");
                        break;
                    }
                    // The bullet leaves the clip here, before Fire, so every pass of the loop
                    // counts as a shot: with 2 in the clip, `fire 5` fires twice, clicks on the
                    // third pass and reports 2 shots.
                    gun.m_clip--;
                    gun.Fire();
                    gun.UpdateAmmoStatus();
                }
                Console.WriteLine($"{player.PlayerName} fires {fired} shot(s) with {gun.name}: {GunState(gun)}");
                break;
            default:
                Console.WriteLine($"{player.PlayerName} wields nothing to fire");
                break;
        }
    }

    /// <summary>`hit ENEMY`: a bullet of the local player's wielded gun hits the enemy (named as `show level` names it) for the archetype's damage.</summary>
    [Command("hit")]
    void Hit(string[] words)
    {
        var player = LocalPlayer;
        var enemy = Level.Enemies.FirstOrDefault(e => e.name == words[1]) ?? throw new ArgumentException($"no enemy {words[1]}");
        var before = enemy.Damage.Health;
        enemy.Damage.BulletDamage(player.Inventory.WieldedItem?.ArchetypeData?.Damage ?? 0f, player);
        Console.WriteLine($"{enemy.name} is hit by {player.PlayerName} for {before - enemy.Damage.Health} damage, health {enemy.Damage.Health}{(enemy.IsTagged ? ", tagged" : "")}");
    }

    /// <summary>`sentry ARCHETYPE [x y z]`: the local player places a sentry of that archetype (at their feet or at the position); `sentry fire`: the placed sentries each fire a bullet.</summary>
    [Command("sentry")]
    void Sentry(string[] words)
    {
        var player = LocalPlayer;
        if (words[1] == "fire")
        {
            foreach (var placed in sentries.Where(s => s != null && s.gameObject.activeInHierarchy))
            {
                Console.WriteLine($"{placed.name} fires");
                placed.GetComponent<SentryGunInstance_Firing_Bullets>().FireBullet();
            }
            return;
        }
        var data = ArchetypeDataBlock.GetBlock(uint.Parse(words[1])) ?? throw new ArgumentException($"no archetype {words[1]}");
        var numbers = words.Skip(2).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        var position = numbers.Length >= 3 ? new Vector3(numbers[0], numbers[1], numbers[2]) : player.transform.position;
        var go = new GameObject($"Sentry_{data.name}");
        go.transform.position = position;
        var sentry = go.AddComponent<SentryGunInstance>();
        sentry.Owner = player;
        sentry.ArchetypeData = data;
        sentry.LocallyPlaced = true;
        sentry.Sound = new CellSoundPlayer(position);
        var firing = go.AddComponent<SentryGunInstance_Firing_Bullets>();
        firing.m_core = sentry;
        firing.ArchetypeData = data;
        firing.MuzzleAlign = new GameObject("MuzzleAlign").transform;
        firing.MuzzleAlign.SetParent(go.transform, false);
        firing.MuzzleAlign.localPosition = new Vector3(0, 0.5f, 0.5f);
        sentries.Add(sentry);
        Console.WriteLine($"{player.PlayerName} places {go.name} ({data.persistentID}) at {position}");
    }

    /// <summary>`key K`: the key (8, 9 or its name, e.g. Alpha8) is held during one frame.</summary>
    [Command("key")]
    void Key(string[] words)
    {
        // A leading digit gets the Alpha prefix, so `key 8` parses as Alpha8; without it,
        // Enum.Parse would read the digit as a raw key code.
        var key = Enum.Parse<KeyCode>(char.IsDigit(words[1][0]) ? "Alpha" + words[1] : words[1]);
        Input.KeysHeld.Add(key);
        try
        {
            Console.WriteLine($"key {key} held");
            Frames(1);
        }
        finally
        {
            // The finally block releases the key even when the frame throws, so it is not left
            // held for later commands.
            Input.KeysHeld.Remove(key);
        }
    }

    /// <summary>`win`: the expedition's objectives are done: the warden objective manager activates the win condition.</summary>
    [Command("win")]
    void Win(string[] words) => WardenObjectiveManager.Current.ActivateWinCondition();

    [Show("player")]
    void ShowPlayer()
    {
        foreach (var player in PlayerManager.PlayerAgentsInLevel.Where(p => p != null && p.gameObject.activeSelf))
        {
            var zone = player.CourseNode?.m_zone;
            Console.WriteLine($"player {player.PlayerName} (slot {player.PlayerSlotIndex}{(player.IsLocallyOwned ? ", local" : "")}) in {(zone == null ? "-" : ZoneName(zone))} area {player.CourseNode?.m_area?.name} at {player.transform.position}: {player.Locomotion.m_currentStateEnum}, health {player.Damage.Health}/{player.Damage.HealthMax}, stamina {player.Stamina.Stamina}, visor shatter {player.FPSCamera.HUDGlassShatter?.ShatterProgression ?? 0}");
            if (AgentModifierManager.Modifiers.TryGetValue(player, out var modifiers) && modifiers.Count > 0)
                Console.WriteLine($"  modifiers: {string.Join(", ", modifiers.Select(m => $"{m.Key} {m.Value}"))}");
            else
                Console.WriteLine("  modifiers: none");
            if (player.Inventory.WieldedItem is BulletWeapon gun)
                Console.WriteLine($"  wields {gun.name}: {GunState(gun)}");
            else if (player.Inventory.WieldedItem is MeleeWeaponFirstPerson melee)
                Console.WriteLine($"  wields {melee.name}: full charge after {melee.m_chargeUp.m_maxDamageTime}s");
            if (player.IsLocallyOwned)
            {
                var ammo = PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage;
                Console.WriteLine($"  backpack ammo: standard {ammo[0].AmmoInPack}/{ammo[0].AmmoMaxCap}, special {ammo[1].AmmoInPack}/{ammo[1].AmmoMaxCap}, class {ammo[2].AmmoInPack}/{ammo[2].AmmoMaxCap}");
                Console.WriteLine($"  dialogs: {string.Join(", ", PlayerDialogManager.StartedDialogs)}");
            }
        }
        if (PlayerDataBlock.GetBlock(1) is PlayerDataBlock data)
        {
            var stats = typeof(PlayerDataBlock).GetProperties()
                .Where(p => p.Name is not ("persistentID" or "name"))
                .Select(p => (p.Name, Value: p.GetValue(data)))
                .Where(s => s.Value is not (0f or 0 or false))
                .Select(s => $"{s.Name} {s.Value}");
            Console.WriteLine($"player data: {string.Join(", ", stats)}");
        }
        foreach (var sentry in sentries.Where(s => s != null && s.gameObject.activeInHierarchy))
            Console.WriteLine($"sentry {sentry.name} at {sentry.transform.position}: {string.Join(", ", sentry.gameObject.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == sentry.gameObject).Select(b => b.GetType().Name))}{(sentry.Sound.Recycled ? ", sound off" : "")}");
        foreach (var enemy in Level?.Enemies.Where(e => e.Locomotion.Hibernate?.LastHeartbeat > 0) ?? Enumerable.Empty<Enemies.EnemyAgent>())
            Console.WriteLine($"heartbeat of {enemy.name}: {enemy.Locomotion.Hibernate.LastHeartbeat}");
    }

    [Show("hud")]
    void ShowHud()
    {
        var timer = GuiManager.PlayerLayer.m_objectiveTimer;
        Console.WriteLine($"hud timer: {(timer.TimerActive ? "shown" : "hidden")}, title \"{timer.TimerTitle}\", time {timer.TimerTime}{(timer.TimerTextEnabled ? "" : " (text off)")}");
        var interaction = GuiManager.InteractionLayer;
        Console.WriteLine($"hud prompt: {(interaction.InteractPromptVisible ? $"\"{interaction.InteractPrompt}\"" : "none")}");
        Console.WriteLine($"hud health warning: {(GuiManager.PlayerLayer.m_playerStatus.HealthWarning ? "on" : "off")}");
        var gui = GuiManager.PlayerLayer.gameObject;
        foreach (var text in gui.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            Console.WriteLine($"hud text {PathOf(text.transform, gui.transform)}: \"{text.text}\"");
        foreach (var bar in gui.GetComponentsInChildren<SpriteRenderer>().Where(b => b.enabled))
            Console.WriteLine($"hud bar {PathOf(bar.transform, gui.transform)}: width {bar.size.x}, height {bar.size.y}");
    }

    static string PathOf(Transform transform, Transform root)
    {
        var path = transform.gameObject.name;
        for (var t = transform.parent; t != null && t != root; t = t.parent)
            path = t.gameObject.name + "/" + path;
        return path;
    }
}
