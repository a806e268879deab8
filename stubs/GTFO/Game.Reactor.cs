// Stand-in for the host: the local player at the reactor and its objective items. `use generator
// ZONE [I]` (or `use cell ZONE [I]`) inserts a power cell in generator I of a zone, `use hsu ZONE [I]`
// inserts an HSU in activator I of a zone, `reactor start [ZONE]` begins a reactor's startup
// (REACTOR_STARTUP on its terminal), and `show reactor` prints the reactors' startup, the generators,
// the HSU activators and the warden intel texts.
using LevelGeneration;

namespace GTFO;

public partial class Game
{
    /// <summary>use generator ZONE [I]: the local player inserts a power cell in generator I of ZONE.</summary>
    [Use("generator")]
    void UseGenerator(string[] words)
    {
        if (words.Length < 3)
        {
            Console.WriteLine($"usage: use {words[1]} ZONE [I]");
            return;
        }
        var zone = Level.Zone(words[2]);
        var generator = Level.Generators.Where(g => g.SpawnNode.m_zone == zone).ElementAt(words.Length > 3 ? int.Parse(words[3]) : 0);
        Console.WriteLine(generator.InsertPowerCell() ? $"{generator.PublicName}: power cell inserted, {generator.m_state.status}" : $"{generator.PublicName}: takes no power cell ({generator.m_state.status})");
    }

    /// <summary>use cell ZONE [I]: the same as use generator.</summary>
    [Use("cell")]
    void UseCell(string[] words) => UseGenerator(words);

    /// <summary>use hsu ZONE [I]: the local player inserts an HSU in activator I of ZONE.</summary>
    [Use("hsu")]
    void UseHsu(string[] words)
    {
        if (words.Length < 3)
        {
            Console.WriteLine("usage: use hsu ZONE [I]");
            return;
        }
        var zone = Level.Zone(words[2]);
        var activator = Level.HSUActivators.Where(a => a.SpawnNode.m_zone == zone).ElementAt(words.Length > 3 ? int.Parse(words[3]) : 0);
        Console.WriteLine(activator.InsertHSU() ? $"{activator.PublicName}: HSU inserted and out again, {activator.m_state.status}" : $"{activator.PublicName}: takes no HSU ({activator.m_state.status})");
    }

    /// <summary>reactor start [ZONE]: the startup of the reactor (in ZONE, or the first one) begins.</summary>
    [Command("reactor")]
    void Reactor(string[] words)
    {
        if (words.ElementAtOrDefault(1) != "start")
        {
            Console.WriteLine("usage: reactor start [ZONE]");
            return;
        }
        var reactor = words.Length > 2 ? Level.Reactors.First(r => r.m_reactorArea.m_courseNode.m_zone == Level.Zone(words[2])) : Level.Reactors.First();
        reactor.AttemptStartup();
    }

    [Show("reactor")]
    void ShowReactor()
    {
        if (Level == null)
            return;
        foreach (var reactor in Level.Reactors)
        {
            var zone = reactor.m_reactorArea.m_courseNode.m_zone;
            Console.WriteLine($"reactor {reactor.PublicName} in {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {reactor.m_currentState.status}, wave {reactor.m_currentWaveCount}/{reactor.m_waveCountMax}, {reactor.m_verifiedWaves} verified{(reactor.m_currentState.verifyFailed ? ", verify failed" : "")}, {reactor.m_stateTimer:0.##}s left, components {ComponentNamesOf(reactor)}");
        }
        foreach (var generator in Level.Generators)
        {
            var zone = generator.SpawnNode.m_zone;
            Console.WriteLine($"generator {generator.PublicName} in {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {generator.m_state.status}{(generator.m_canTakePowerCell ? ", takes a power cell" : "")}, components {ComponentNamesOf(generator)}");
        }
        foreach (var activator in Level.HSUActivators)
        {
            var zone = activator.SpawnNode.m_zone;
            Console.WriteLine($"HSU activator {activator.PublicName} in {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {activator.m_state.status}, insert {(activator.m_insertHSUInteraction.IsActive ? "on" : "off")}, {activator.m_insertCount} inserted{(activator.m_isWardenObjective ? ", warden objective" : "")}");
        }
        Console.WriteLine($"warden intel: {GuiManager.PlayerLayer.m_wardenIntel.Messages.Count} message(s){string.Concat(GuiManager.PlayerLayer.m_wardenIntel.Messages.Select(m => $"\n  {m}"))}");
    }

    /// <summary>The names of the components on the object itself (not its children).</summary>
    static string ComponentNamesOf(UnityEngine.Component thing) =>
        string.Join(", ", thing.GetComponentsInChildren<UnityEngine.Component>().Where(c => c.gameObject == thing.gameObject).Select(c => c.GetType().Name));
}
