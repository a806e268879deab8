// Stand-in for the host: what `show prefabs` prints of the loaded prefabs and of the objects in the
// level: the loaded assets (layer, components, renderers with their materials' shaders: the game's
// own or the bundle's placeholder), each zone area's objects with their transforms, components and
// state, the objects at the scene's root that the build made, the terminals' password state and
// logs, the HSU sample objectives, the fog sphere volumes and the FX lights.
using FX_EffectSystem;
using GTFO.API;
using LevelGeneration;
using UnityEngine;

namespace GTFO;

public partial class Game
{
    [Show("prefabs")]
    void ShowPrefabs()
    {
        foreach (var (path, asset) in AssetAPI.LoadedAssets)
        {
            if (asset is not GameObject prefab)
                continue;
            Console.WriteLine($"asset {path}");
            ShowObject(prefab.transform, "  ", includeSelf: true, world: false);
        }
        if (Level == null)
            return;
        foreach (var zone in Level.Zones)
        {
            for (var i = 0; i < zone.m_areas.Count; i++)
            {
                var area = zone.m_areas[i];
                Console.WriteLine($"area {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex} #{i} {area.name} at {area.transform.position}");
                ShowObject(area.transform, "  ", includeSelf: false, world: true);
            }
        }
        // Prefab assets, objects the scene had before the build, and zone, builder, cage and
        // player roots are skipped, leaving the roots that the build added.
        foreach (var root in GameObject.All.Where(go => go.transform.parent == null && !go.isPrefabAsset && !Level.SceneBeforeBuild.Contains(go)
            && go.GetComponent<LG_Zone>() == null && go.GetComponent<Builder>() == null && go.GetComponent<ElevatorCage>() == null && go.GetComponent<Player.PlayerAgent>() == null))
            ShowObject(root.transform, "root ", includeSelf: true, world: true);
        foreach (var zone in Level.Zones)
        {
            foreach (var terminal in zone.TerminalsSpawnedInZone)
            {
                var password = terminal.m_password == null ? "no password"
                    : $"password {(terminal.IsPasswordLocked ? "locked" : "unlocked")}, hints [{string.Join(" | ", terminal.m_passwordHints ?? [])}]";
                Console.WriteLine($"terminal {terminal.PublicName} ({terminal.name}) in {zone.DimensionIndex}/{zone.Layer.m_type}/{(int)zone.LocalIndex}: {password}{(terminal.m_isWardenObjective ? $", warden objective {terminal.WardenObjectiveType}" : "")}");
                foreach (var log in terminal.m_localLogs)
                    Console.WriteLine($"  log {log.FileName}: {log.FileContent}");
            }
        }
        foreach (var objective in Level.SampleObjectives)
            Console.WriteLine($"HSU sample objective: {ObjectPath(objective.m_hsu?.transform)}");
        foreach (var sphere in EffectVolumeManager.Volumes)
            Console.WriteLine($"fog sphere volume at {sphere.position}: {sphere.contents} {sphere.modification} x{sphere.modificationScale}, radius {sphere.minRadius}..{sphere.maxRadius}, order {sphere.effectOrder}{(sphere.invert ? ", inverted" : "")}");
        Console.WriteLine($"fog spheres allocated: {FogSphereAllocator.Allocated}");
        foreach (var light in FX_Manager.Lights)
            Console.WriteLine($"FX light {ObjectPath(light.transform)} at {light.m_position}: {light.m_color}, range {light.m_range}, intensity {light.m_intensity}, {(light.m_isOn ? "on" : "off")}");
    }

    static string ObjectPath(Transform transform)
    {
        if (transform == null)
            return "none";
        var names = new List<string>();
        for (var t = transform; t != null; t = t.parent)
            names.Insert(0, t.gameObject.name);
        return string.Join('/', names);
    }

    /// <summary>An object and its children, one a line: name, transform (world or local), state, components.</summary>
    static void ShowObject(Transform transform, string indent, bool includeSelf, bool world)
    {
        if (includeSelf)
        {
            var go = transform.gameObject;
            var pose = world
                ? $"at {transform.position} rotation {Round(transform.eulerAngles)} scale {transform.localScale}"
                : $"local {transform.localPosition} rotation {Round(transform.localEulerAngles)} scale {transform.localScale}";
            var components = go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && c is not Transform).Select(Describe);
            Console.WriteLine($"{indent}{go.name} {pose}{(go.activeSelf ? "" : ", hidden")}{(go.layer != 0 ? $", layer {go.layer}" : "")}{(components.Any() ? $": {string.Join(", ", components)}" : "")}");
            // A root line's prefix is not passed down: its children start at two spaces, while
            // other indents grow by two spaces a level.
            indent = indent.StartsWith("root") ? "  " : indent + "  ";
        }
        for (var i = 0; i < transform.childCount; i++)
            ShowObject(transform.GetChild(i), indent, includeSelf: true, world);
    }

    /// <summary>Euler angles with -0 and 360 shown as 0.</summary>
    static Vector3 Round(Vector3 angles)
    {
        static float Angle(float a)
        {
            // Rounding before the remainder turns 359.999 into 360 and then 0; -90 becomes 270
            // once 360 is added; -0.001 rounds to -0, which is not below 0 but equals 0, so the
            // literal 0 replaces it and the sign goes.
            a = MathF.Round(a, 2) % 360;
            return a < 0 ? a + 360 : a == 0 ? 0 : a;
        }
        return new Vector3(Angle(angles.x), Angle(angles.y), Angle(angles.z));
    }

    static string Describe(Component component) => component switch
    {
        Renderer renderer => $"{renderer.GetType().Name} [{string.Join(", ", renderer.sharedMaterials.Select(Describe))}]",
        LG_ComputerTerminal terminal => $"LG_ComputerTerminal {terminal.PublicName}",
        LG_HSU hsu => $"LG_HSU{(hsu.m_isSetup ? " set up" : "")}{(hsu.m_isDNASampleObjective ? ", sample objective" : "")}{(hsu.m_puzzle != null ? $", puzzle {hsu.m_puzzle.Data?.persistentID}" : "")}{(hsu.ObjectiveItemSolved ? ", solved" : "")}",
        LG_HSUActivator_Core activator => $"LG_HSUActivator_Core{(activator.m_isWardenObjective ? " warden objective" : "")}",
        LG_PowerGenerator_Core generator => $"LG_PowerGenerator_Core{(generator.m_isWardenObjective ? " cell distribution objective" : "")}{(generator.m_isCentralClusterGenerator ? " central cluster generator" : "")}",
        LG_PowerGeneratorCluster cluster => $"LG_PowerGeneratorCluster {cluster.PublicName} ({cluster.m_generators.Count} generator(s))",
        LG_WardenObjective_Reactor reactor => $"LG_WardenObjective_Reactor{(reactor.m_lateBuildDone ? " late build done" : "")}, terminal prefab {reactor.m_terminalPrefab?.name ?? "none"}, aligns {reactor.m_terminalAlign?.name ?? "none"}/{reactor.m_chainedPuzzleAlign?.name ?? "none"}/{reactor.m_chainedPuzzleAlignMidObjective?.name ?? "none"}",
        LG_MarkerProducer marker => $"{marker.GetType().Name} {marker.m_markerDataBlockID}",
        LG_Plug plug => $"LG_Plug {plug.m_subComplex}",
        LG_SpotLightAmbient ambient => $"LG_SpotLightAmbient {ambient.m_category} {ambient.m_color} x{ambient.m_intensity}",
        _ => component.GetType().Name,
    };

    static string Describe(Material material) =>
        material == null ? "none"
        : $"{material.shader?.name ?? "no shader"} ({(material.shader == null ? "null" : material.shader == Shader.Find(material.shader.name) ? "game" : "bundle")})"
          + string.Concat(material.Properties.Select(p => $" {p.Key}={p.Value}"))
          + string.Concat(material.Keywords.Select(k => $" +{k}"));
}
