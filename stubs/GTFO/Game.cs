// Stand-in for the host: the game's part of the stand-in game. It starts the game after the
// plugins are loaded, builds the main menu and runs the typed commands, one a line.
using CellMenu;
using UnityEngine;

namespace GTFO;

public class Game
{
    public const string VanityItemDropsNextPath = "MovingContent/Rundown/GUIX_layer_Tier_1/CM_PageRundown_VanityItemDropsNext(Clone)";

    public CM_PageRundown_New RundownPage { get; private set; }

    /// <summary>Loads the plugins of the folder as BepInEx does, then starts the game.</summary>
    public static Game Start(string pluginFolder, string processName)
    {
        Chainloader.Load(pluginFolder, processName);
        var game = new Game();
        new GameObject("GlobalSetup").AddComponent<StartMainGame>();
        game.BuildMainMenu();
        return game;
    }

    void BuildMainMenu()
    {
        RundownPage = new GameObject("CM_PageRundown_New").AddComponent<CM_PageRundown_New>();
        var parent = RundownPage.transform;
        foreach (var part in VanityItemDropsNextPath.Split('/'))
        {
            var child = new GameObject(part).transform;
            child.SetParent(parent);
            parent = child;
        }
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
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine($"unknown command: {line}");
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
                behaviour.Tick();
        }
        Console.WriteLine($"ran {count} frame(s)");
    }

    void Show()
    {
        Console.WriteLine($"rundown page: vanity item drops button {Active(RundownPage.m_buttonVanityItemDrops.gameObject)}");
        Console.WriteLine($"rundown page: {VanityItemDropsNextPath} {Active(RundownPage.transform.FindChild(VanityItemDropsNextPath).gameObject)}");
    }

    static string Active(GameObject go) => go.activeSelf ? "active" : "hidden";
}
