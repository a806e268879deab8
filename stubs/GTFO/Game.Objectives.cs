// Stand-in for the host: the warden objectives part of the stand-in game: an enemy dies (`kill`), a
// layer's objective status changes (`state`), and `show objectives` prints the objective state, the
// interactions sent to the objective manager, the sub-objective text, the intel messages shown and
// the warden events executed.
using Enemies;
using LevelGeneration;

namespace GTFO;

public partial class Game
{
    /// <summary>`kill ENEMY`: the enemy (its name, Enemy_0, or its index) dies: it enters its dead state and its death callback runs.</summary>
    [Command("kill")]
    void Kill(string[] words)
    {
        var enemy = Level.Enemies.FirstOrDefault(e => e.name == words[1]) ?? Level.Enemies[int.Parse(words[1])];
        Console.WriteLine($"enemy {enemy.name} ({enemy.EnemyData?.name}) killed");
        enemy.CourseNode.m_enemiesInNode.Remove(enemy);
        new ES_Dead { m_enemyAgent = enemy, m_locomotion = enemy.Locomotion }.CommonEnter();
        enemy.OnDeadCallback?.Invoke();
    }

    /// <summary>`state LAYER STATUS`: the warden objective of a layer (MainLayer, SecondaryLayer, ThirdLayer) gets a status (Started, WardenObjectiveItemSolved, WardenObjectiveComplete).</summary>
    [Command("state")]
    void State(string[] words)
    {
        var layer = Enum.Parse<LG_LayerType>(words[1]);
        var status = Enum.Parse<eWardenObjectiveStatus>(words[2]);
        var manager = WardenObjectiveManager.Current;
        switch (layer)
        {
            case LG_LayerType.MainLayer: manager.m_currentState.main_status = status; break;
            case LG_LayerType.SecondaryLayer: manager.m_currentState.second_status = status; break;
            default: manager.m_currentState.third_status = status; break;
        }
        Console.WriteLine($"objective {layer}: status {status}");
    }

    [Show("objectives")]
    void ShowObjectives()
    {
        var manager = WardenObjectiveManager.Current;
        var state = manager.m_currentState;
        Console.WriteLine($"objective status: main {state.main_status}, secondary {state.second_status}, third {state.third_status}");
        foreach (var interaction in manager.m_interactions)
            Console.WriteLine($"objective interaction: {interaction.type} in {interaction.inLayer}, sub objective {interaction.newSubObj}");
        var objectives = GuiManager.PlayerLayer.WardenObjectives;
        if (objectives.m_customSubText != null)
            Console.WriteLine($"sub objective: {objectives.m_customSubHeader?.Invoke()} | {objectives.CustomSubText}");
        foreach (var message in GuiManager.PlayerLayer.m_wardenIntel.Messages)
            Console.WriteLine($"intel: {message}");
        foreach (var warden in WardenObjectiveManager.ExecutedEvents)
            Console.WriteLine($"executed event: {warden.Type} in {warden.DimensionIndex}/{warden.Layer}/{warden.LocalIndex}, intel \"{warden.WardenIntel}\"");
    }
}
