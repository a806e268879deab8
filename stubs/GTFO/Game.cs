// Stand-in for the host: the game's part of the stand-in game. It starts the game after the
// plugins are loaded, builds the main menu and runs the typed commands, one a line.
using AssetShards;
using CellMenu;
using ChainedPuzzles;
using LevelGeneration;
using GameData;
using GTFO.API;
using HarmonyLib;
using Il2CppInterop.Runtime.Injection;
using MTFO.Managers;
using SNetwork;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GTFO;

/// <summary>A typed command of the stand-in game that a partial part of Game adds: a method taking the line's words.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class CommandAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

/// <summary>A part of `show` that a partial part of Game adds: printed for `show` and `show NAME`.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class ShowAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

/// <summary>A thing of `use THING ...` (an interaction of the local player) that a partial part of Game adds: a method taking the line's words.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class UseAttribute(string thing) : Attribute
{
    public string Thing { get; } = thing;
}

public partial class Game
{
    public const string VanityItemDropsNextPath = "MovingContent/Rundown/GUIX_layer_Tier_1/CM_PageRundown_VanityItemDropsNext(Clone)";

    public CM_PageRundown_New RundownPage { get; private set; }

    /// <summary>The level file: the active expedition, the zones, players and data blocks.</summary>
    public JsonNode LevelFile { get; private set; }

    /// <summary>The level built by `build`, or null.</summary>
    public Level Level { get; private set; }

    /// <summary>
    /// Loads the plugins of the folder as BepInEx does, with the custom folder given (or the
    /// default one), then starts the game: startup, the asset events, the main menu.
    /// </summary>
    public static Game Start(string pluginFolder, string processName, string customPath = null, string levelFile = null)
    {
        if (customPath != null)
            ConfigManager.CustomPath = customPath;
        var level = LoadLevelFile(levelFile ?? Path.Combine(pluginFolder, "level.json"));
        Chainloader.Load(pluginFolder, processName);
        var game = new Game { LevelFile = level };
        EnemyCostManager.Current = new GameObject("EnemyCostManager").AddComponent<EnemyCostManager>();
        EnemyCostManager.Current.m_allowedTotalCost = (float?)level["AllowedEnemyCost"] ?? 25;
        WardenObjectiveManager.Current = new GameObject("WardenObjectiveManager").AddComponent<WardenObjectiveManager>();
        Mastermind.Current = new GameObject("Mastermind").AddComponent<Mastermind>();
        GameStateManager.Current = new GameObject("GameStateManager").AddComponent<GameStateManager>();
        GameStateManager.ChangeState(eGameStateName.Startup);
        new GameObject("GlobalSetup").AddComponent<StartMainGame>();
        Raise("AssetShardManager.OnStartupAssetsLoaded", AssetShardManager.OnStartupAssetsLoaded);
        Raise("AssetAPI.OnAssetBundlesLoaded", AssetAPI.OnAssetBundlesLoaded);
        Raise("AssetShardManager.OnEnemyAssetsLoaded", AssetShardManager.OnEnemyAssetsLoaded);
        game.BuildMainMenu();
        BuildGui();
        GameStateManager.ChangeState(eGameStateName.NoLobby);
        return game;
    }

    /// <summary>Reads the level file: the active expedition and the game's data blocks by type name.</summary>
    static JsonNode LoadLevelFile(string path)
    {
        var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
        var level = JsonNode.Parse(File.ReadAllText(path), null, options);
        RundownManager.ActiveExpedition.LevelLayoutData = (uint)level["LevelLayoutData"];
        foreach (var (typeName, blocks) in level["DataBlocks"]?.AsObject() ?? [])
        {
            var type = typeof(GameDataInit).Assembly.GetType($"GameData.{typeName}");
            var list = (System.Collections.IList)type.BaseType.GetField("Blocks").GetValue(null);
            foreach (var block in blocks.AsArray())
                list.Add(block.Deserialize(type));
        }
        Level.LoadAssets(level["Assets"]);
        return level;
    }

    /// <summary>A loaded asset of the level file: a blank prefab with its child paths, kept out of the scene as assets are.</summary>
    /// <summary>The children of a slash-separated path under the parent, made where missing; returns the last.</summary>
    static Transform ChildPath(Transform parent, string path)
    {
        foreach (var part in path.Split('/'))
        {
            var child = parent.FindChild(part) ?? new GameObject(part).transform;
            child.SetParent(parent, false);
            parent = child;
        }
        return parent;
    }

    /// <summary>Runs each handler of a game event; as in Unity, one that throws is logged and the others go on.</summary>
    static void Raise(string name, Action handlers)
    {
        foreach (var handler in handlers?.GetInvocationList() ?? [])
            Safely(name, (Action)handler);
    }

    /// <summary>Runs a piece of the game's loop; an exception is logged, as Unity does, and the game goes on.</summary>
    public static void Safely(string what, Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine($"[Error:Unity] {what}: {(e as System.Reflection.TargetInvocationException)?.InnerException ?? e}");
        }
    }

    /// <summary>The in-game HUD: the player layer with its objective, intel, status and timer parts, and the interaction layer.</summary>
    static void BuildGui()
    {
        var gui = new GameObject("GuiManager");
        GuiManager.PlayerLayer = gui.AddComponent<PlayerGuiLayer>();
        GuiManager.PlayerLayer.m_objectiveTimer = gui.AddComponent<PUI_ObjectiveTimer>();
        GuiManager.PlayerLayer.m_wardenIntel = gui.AddComponent<PUI_WardenIntel>();
        GuiManager.PlayerLayer.m_playerStatus = gui.AddComponent<PUI_LocalPlayerStatus>();
        GuiManager.PlayerLayer.WardenObjectives = gui.AddComponent<PUI_GameObjectives>();
        GuiManager.InteractionLayer = gui.AddComponent<InteractionGuiLayer>();
        // The timer's title text and the status part's infection bar (a left and a right fill), which HUD parts are copied from.
        var title = new GameObject("TitleText");
        title.transform.SetParent(gui.transform, false);
        GuiManager.PlayerLayer.m_objectiveTimer.m_titleText = title.AddComponent<TMPro.TextMeshPro>();
        var infectionBar = new GameObject("InfectionBar");
        infectionBar.transform.SetParent(gui.transform, false);
        foreach (var side in new[] { "InfectionFill Left", "InfectionFill Right" })
        {
            var fill = new GameObject(side);
            fill.transform.SetParent(infectionBar.transform, false);
            var sprite = new GameObject("InfectionFill");
            sprite.transform.SetParent(fill.transform, false);
            sprite.AddComponent<SpriteRenderer>().enabled = false;
        }
    }

    void BuildMainMenu()
    {
        RundownPage = new GameObject("CM_PageRundown_New").AddComponent<CM_PageRundown_New>();
        ChildPath(RundownPage.transform, VanityItemDropsNextPath);
        var button = new GameObject("CM_PageRundown_VanityItemDropsButton");
        button.transform.SetParent(RundownPage.transform);
        RundownPage.m_buttonVanityItemDrops = button.AddComponent<CM_Item>();
    }

    /// <summary>Runs one typed command; false once the game is to quit.</summary>
    public bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        switch (words[0])
        {
            case "frames":
                Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                break;
            case "show":
                Show(words.Length > 1 ? words[1] : null);
                break;
            case "reinit":
                Safely("GameDataInit.ReInitialize", GameDataInit.ReInitialize);
                break;
            case "lobby":
                GameStateManager.ChangeState(eGameStateName.Lobby);
                Frames(1);
                break;
            case "enter":
                GameStateManager.ChangeState(eGameStateName.InLevel);
                break;
            case "join":
                SNet.SessionHub.PlayerJoined(new SNet_Player { NickName = words[1], Lookup = (ulong)SNet.LobbyPlayers.Count + 1 });
                break;
            case "leave":
                SNet.SessionHub.PlayerLeft(SNet.LobbyPlayers.First(p => p.NickName == words[1]));
                break;
            case "packet":
                var sender = SNet.LobbyPlayers.FirstOrDefault(p => !p.IsLocal) ?? SNet.LocalPlayer;
                Safely(words[1], () =>
                {
                    if (!NetworkAPI.ReceiveEvent(words[1], string.Join(' ', words.Skip(2)), sender.Lookup))
                        Console.WriteLine($"no handler for {words[1]}");
                });
                break;
            case "build":
                Level = Level.Build(LevelFile);
                break;
            case "scan":
                foreach (var puzzle in ChainedPuzzleManager.Instances.Where(p => p.IsActive).ToArray())
                    Safely("scan", () => puzzle.AttemptInteract(eChainedPuzzleInteraction.Solve));
                break;
            case "checkpoint":
                Safely("CheckpointManager.StoreCheckpoint", () => CheckpointManager.StoreCheckpoint(Level?.Doors.LastOrDefault(d => d.LastStatus == eDoorStatus.Open)?.transform.position ?? Vector3.zero));
                break;
            case "reload":
                Safely("CheckpointManager.ReloadCheckpoint", CheckpointManager.ReloadCheckpoint);
                GameStateManager.ChangeState(eGameStateName.InLevel);
                break;
            case "quit":
                return false;
            default:
                var command = typeof(Game).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                    .FirstOrDefault(m => words[0] == "use"
                        ? m.GetCustomAttributes(typeof(UseAttribute), false).Cast<UseAttribute>().Any(a => a.Thing == words.ElementAtOrDefault(1))
                        : m.GetCustomAttributes(typeof(CommandAttribute), false).Cast<CommandAttribute>().Any(a => a.Name == words[0]));
                if (command == null)
                    Console.WriteLine($"unknown command: {line}");
                else
                    Safely(words[0], () => command.Invoke(this, [words]));
                break;
        }
        return true;
    }

    /// <summary>Runs frames: every live behaviour's Start (once) and Update, as Unity does.</summary>
    public void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            foreach (var behaviour in MonoBehaviour.Live.ToArray())
                Safely($"{behaviour.GetType().Name}.Update", behaviour.Tick);
            Time.time += Time.deltaTime;
            Clock.Time += Time.deltaTime;
        }
        Console.WriteLine($"ran {count} frame(s)");
    }

    void Show(string what)
    {
        if (what is null or "startup")
        {
            Console.WriteLine($"patched methods: {string.Join(", ", Harmony.GetAllPatchedMethods().Select(m => $"{m.DeclaringType.Name}.{m.Name}"))}");
            Console.WriteLine($"injected types ({ClassInjector.RegisteredTypes.Count}): {string.Join(", ", ClassInjector.RegisteredTypes.Select(t => t.Name))}");
            Console.WriteLine($"network events ({NetworkAPI.RegisteredEvents.Count}): {string.Join(", ", NetworkAPI.RegisteredEvents)}");
        }
        if (what is null or "lobby")
        {
            Console.WriteLine($"game state: {GameStateManager.CurrentStateName}");
            Console.WriteLine($"lobby: {string.Join(", ", SNet.LobbyPlayers)}");
        }
        if (what is null or "menu")
        {
            Console.WriteLine($"rundown page: vanity item drops button {Active(RundownPage.m_buttonVanityItemDrops.gameObject)}");
            Console.WriteLine($"rundown page: {VanityItemDropsNextPath} {Active(RundownPage.transform.FindChild(VanityItemDropsNextPath).gameObject)}");
        }
        foreach (var method in typeof(Game).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
        {
            var show = (ShowAttribute)method.GetCustomAttributes(typeof(ShowAttribute), false).FirstOrDefault();
            if (show != null && (what == null || what == show.Name))
                Safely($"show {show.Name}", () => method.Invoke(this, null));
        }
    }

    static string Active(GameObject go) => go.activeSelf ? "active" : "hidden";
}
