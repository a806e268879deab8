/*
 * Hooks game startup to set up the plugin. Once the main game object wakes, it subscribes two
 * loaders to asset events, applies each listed Harmony patch class, registers the plugin's script
 * types with IL2CPP and binds named network events to their handlers. When asset bundles finish
 * loading, AttachShadersToObject reads the custom prefab config, fills ShaderDictionary with
 * keyword-to-shader entries and edits each listed prefab in place: its layer, shaders, material
 * properties and, for geomorph prefabs, level-generation components. When enemy assets finish
 * loading, FindPouncerData builds one PouncerDataContainer per enabled custom pouncer config whose
 * enemy ID exists among the enemy data blocks. Security-token packets are routed to a
 * SecurityTokenManager found on the security door of the zone named in the packet.
 */
using System;
using ExtraSettings.Patches;
using SNetwork;
using ExtraSetting.Managers;
using ExtraSettings.Managers;
using BepInEx.Unity.IL2CPP;
using AssetShards;
using ExtraSettings.StructFiles;
using UnityEngine;
using ExtraSettings.GameScripts;
using GameData;
using UnityEngine.UIElements;
using Enemies;
using LevelGeneration;
using Il2CppSystem.Linq;
using static ExtraSettings.StructFiles.PublicStructClass;
using ExtraSettings.ConfigFiles;
using static Player.PlayerAgent;
using static GameData.BoosterImplantDataBlock;
using SNetwork;
using Player;
using HarmonyLib;

using Il2CppInterop.Runtime.InteropTypes.Arrays;
using Il2CppInterop.Runtime.Injection;

using Steamworks;
using Il2CppSystem.Collections.Generic;
using UnityEngine.Assertions;
using ExtraSetting;


namespace ExtraSettings.PluginInfo
{
    /// <summary>
    /// Holds the startup postfix and the two asset-event loaders. All members are static, so the
    /// dictionaries below are shared by any code in the plugin that reads them.
    /// </summary>
    public static class StartGame_Awake_Postfix
    {

        /// <summary>
        /// Maps a config keyword to the shader that Shader.Find returned for its path. Only
        /// AttachShadersToObject fills it, in config order, and it also reads it when a ShaderInfo
        /// names a keyword. A keyword whose path Shader.Find cannot resolve is still stored, with a
        /// null value.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, Shader> ShaderDictionary = new();

        /// <summary>
        /// Custom pouncer containers keyed by enemy persistent ID. There is at most one entry per
        /// ID: the first enabled config for an ID wins, and later configs with the same ID are
        /// skipped.
        /// </summary>
        public static System.Collections.Generic.Dictionary<uint, PouncerDataContainer> PouncerDataDictionary=new();
        /// <summary>
        /// Builds pouncer containers by crossing every EnemyDataBlock with every config in
        /// CustomPouncerDataSetup.PouncerInfos, so a config whose EnemyId matches no data block
        /// produces nothing. The work is the number of blocks times the number of configs. Existing
        /// keys are skipped, so a repeat call adds only IDs that were not already present.
        /// </summary>
        public static void FindPouncerData()
        {
            foreach (var Data in GameDataBlockBase<EnemyDataBlock>.GetAllBlocks())
            {
                // With no configs the outer loop still visits each block but does nothing for any
                // of them.
                if (CustomPouncerDataSetup.PouncerInfos.Count>0)
                {
                    foreach (var config in CustomPouncerDataSetup.PouncerInfos)
                    {
                        // Both conditions must hold. A matching ID is ignored when the config is
                        // not internally enabled.
                        if (config.EnemyId==Data.persistentID&&config.internalEnabled)
                        {
                            if (!PouncerDataDictionary.ContainsKey(config.EnemyId))
                            {
                                // Creates the ScriptableObject from the type's name string, then
                                // casts it back to the managed wrapper type so its fields can be
                                // set.
                                PouncerDataContainer Container = ScriptableObject.CreateInstance(typeof(PouncerDataContainer).ToString()).TryCast<PouncerDataContainer>();
                                // The name is the data block name, an underscore and the ID. A
                                // block named Foo with ID 45 gives Foo_45.
                                Container.name = $"{Data.name}_{config.EnemyId}";
                                // The config's minimum and maximum cooldown become the x and y of
                                // a Vector2. Min 2 and Max 5 give (2, 5).
                                Container.m_DashCooldown = new Vector2(config.PouncerData.DashCoolDown.Min, config.PouncerData.DashCoolDown.Max);
                                Container.DashMaxTime = config.PouncerData.DashMaxTime;
                                Container.ChargeDuration = config.PouncerData.ChargeDuration;
                                Container.ConsumeDuration = config.PouncerData.ConsumeDuration;
                                // Values set from literals, here and on the other lines that do
                                // not read config, are identical for every custom pouncer. Only
                                // the fields read from config.PouncerData differ between enemies.
                                Container.DashEndPhaseDistance = 6.0f;
                                Container.DashEndAnimationLength = 1.0f;
                                Container.ChargeStaggerDamageThreshold = config.PouncerData.ChargeStaggerDamageThreshold;
                                Container.DashStaggerDamageThreshold = config.PouncerData.DashStaggerDamageThreshold;
                                Container.StaggerDuration = config.PouncerData.StaggerDuration;
                                Container.FaceToTargetDuringProwlingDistance = 16.5f;
                                Container.StaggerLeadsToAfterHeld = true;
                                Container.EnableOffMeshLinkDash = false;
                                Container.LOSRequiredForDash = config.PouncerData.LOSRequiredForDash;
                                Container.DashStaggerUsesHeavyHitreaction = true;
                                Container.Enable1PConsumeVFX = true;
                                Container.Enable3PConsumeVFX = true;
                                // The damage shape uses a fixed radius and angle. It is built as a
                                // new object and assigned whole to the container.
                                PouncerDataContainer.Blocks.DamageShapeData DamageShape = new();
                                DamageShape.Radius = 6.6f;
                                DamageShape.Angle = 210.1f;
                                Container.DamageShapeData = DamageShape;
                                // Sound data is built from a fixed set of numeric IDs that are the
                                // same for every container and are not configurable.
                                PouncerDataContainer.Blocks.PouncerSoundData SoundData = new();
                                SoundData.AttackCharge = 2040824805u;
                                SoundData.AttackHit = 1034385728u;
                                SoundData.AttackMiss = 1149851817u;
                                SoundData.DashStart = 3726964003u;
                                SoundData.HeldIdle = 376939216u;
                                SoundData.HeldSpitOut = 2870456237u;
                                SoundData.IdleGrowl = 3799706438u;
                                SoundData.TentacleLoop = 3217748688u;
                                Container.PouncerSoundData = SoundData;
                                // The movement modifier is read into a local, edited, then
                                // assigned back through the property. Only speed and acceleration
                                // change; its other fields keep whatever the new container started
                                // with.
                                var Dash = Container.DashMovementModifier;
                                Dash.SpeedModifier = config.PouncerData.DashMovementModifier.SpeedModifier;
                                Dash.AccelerationModifier = config.PouncerData.DashMovementModifier.AccelerationModifier;
                                Container.DashMovementModifier = Dash;
                                // Combat pathing uses the same read, edit and write-back pattern.
                                // The config calls the rate DistanceChangeRate while the game
                                // field is DstChangeRate. The nested MovementModifier is edited
                                // through the local before the whole value is stored.
                                var PathingData = Container.CombatStatePathingData;
                                PathingData.RecursiveReachableNodeSearch = true;
                                PathingData.DstChangeRate=config.PouncerData.CombatPathing.DistanceChangeRate;
                                PathingData.TryToKeepDistance = config.PouncerData.CombatPathing.TryToKeepDistance;
                                PathingData.MovementModifier.AccelerationModifier = config.PouncerData.CombatPathing.SpeedModificationData.AccelerationModifier;
                                PathingData.MovementModifier.SpeedModifier = config.PouncerData.CombatPathing.SpeedModificationData.SpeedModifier;
                                Container.CombatStatePathingData = PathingData;
                                // Held-state data follows the same pattern, including its own
                                // nested PathingData. That PathingData takes config values
                                // separate from the combat pathing above.
                                var HeldState = Container.HeldStateData;
                                HeldState.ValidatePlayerDimension = true;
                                HeldState.PathingData.RecursiveReachableNodeSearch = true;
                                HeldState.AfterHeldRunAwayDuration = config.PouncerData.HeldData.AfterHeldRunAwayDuration;
                                HeldState.DamageOnStartHolding = config.PouncerData.HeldData.DamageOnStartHolding;
                                HeldState.DamageToPlayerPerSecond = config.PouncerData.HeldData.DamageToPlayerPerSecond;
                                HeldState.HeldStartAnimationDuration = config.PouncerData.HeldData.HeldStartAnimationDuration;
                                HeldState.MaxHeldDuration = config.PouncerData.HeldData.MaxHeldDuration;
                                HeldState.SpitOutStateDuration = config.PouncerData.HeldData.SpitOutStateDuration;
                                HeldState.PathingData.DstChangeRate = config.PouncerData.HeldData.PathingData.DistanceChangeRate;
                                HeldState.PathingData.TryToKeepDistance = config.PouncerData.HeldData.PathingData.TryToKeepDistance;
                                HeldState.PathingData.MovementModifier.AccelerationModifier = config.PouncerData.HeldData.PathingData.SpeedModificationData.AccelerationModifier;
                                HeldState.PathingData.MovementModifier.SpeedModifier = config.PouncerData.HeldData.PathingData.SpeedModificationData.SpeedModifier;
                                Container.HeldStateData = HeldState;
                                // The container is added only after all of its fields are set, so
                                // this path never puts a partly filled container into the
                                // dictionary.
                                PouncerDataDictionary.Add(config.EnemyId, Container);
                                // This is logged only when a container is actually created, so
                                // duplicate or unmatched configs produce no log line.
                                PluginSetup.logSource.LogDebug($"Creating a data container for custom pouncer ID {config.EnemyId}");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the custom prefab config to assets the asset API has already loaded. For each
        /// prefab info it first registers that info's shader keywords, then edits each OnGameStart
        /// prefab. Because keywords are registered per info and in order, a ShaderInfo can use
        /// keywords from its own info or an earlier one, but not from a later info. Edits are made
        /// to the loaded prefab objects themselves rather than to spawned copies.
        /// </summary>
        public static void AttachShadersToObject()
        {

            for (int i = 0; i < CustomPrefabsConfigSetup.CustomPrefabInfo.Count; i++)
            {
                if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].ShaderPathsForDictionary.Count>0)
                {
                    foreach (var shaderEntry in CustomPrefabsConfigSetup.CustomPrefabInfo[i].ShaderPathsForDictionary)
                    {
                        // Keywords must be unique across all prefab infos, and the dictionary is
                        // not cleared between runs, because Dictionary.Add throws when the key
                        // already exists.
                        ShaderDictionary.Add(shaderEntry.KeyWord, UnityEngine.Shader.Find(shaderEntry.ShaderPath));
                        PluginSetup.logSource.LogDebug("Adding Shader: "+shaderEntry.ShaderPath+ " With keyword: "+shaderEntry.KeyWord);
                    }
                }
                if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart.Count>0)
                {
                for (int j = 0; j < CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart.Count; j++)
                {
                        
                            // Fetches the prefab from the asset API by its config path and casts
                            // it to GameObject. The layer is set on this root object only, not on
                            // its children.
                            GameObject PrefabWithShadersToAdd = GTFO.API.AssetAPI.GetLoadedAsset(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].PrefabPath).TryCast<GameObject>();
                            PrefabWithShadersToAdd.layer = CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].LayerType;
                        // Automation rebinds each material to whatever shader Shader.Find returns
                        // for that material's current shader name. Materials whose shader names
                        // are listed for exclusion keep their current binding.
                        if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].AutomateShaders)
                        {
                            // Covers renderers of any type on the root and its active descendants.
                            foreach (var Renderer in PrefabWithShadersToAdd.GetComponentsInChildren<Renderer>())
                            {
                                foreach (var Material in Renderer.materials)
                                {
                                    // Exclusion here matches on the shader name, not on the object
                                    // or material name.
                                    if (!CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].NamesToExludeFromAutomation.Contains(Material.shader.name))
                                    {
                                        // Looking up a shader by its own name swaps the material
                                        // to the shader object that Shader.Find returns. The log
                                        // then reports the name of the shader now assigned.
                                        Material.shader = Shader.Find(Material.shader.name);
                                        PluginSetup.logSource.LogDebug("Adding shader with name: " + Material.shader.name+ " to "+Renderer.gameObject.name);
                                    }
                                }
                            }
                        }
                        // Explicit shader assignments run after automation, so for the same
                        // material they replace whatever automation chose.
                        if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo.Count > 0)
                        {
                            for (int k = 0; k < CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo.Count; k++)
                            {
                                    Shader shaderToApply;
                                    // If the keyword is not in ShaderDictionary, TryGetValue sets
                                    // shaderToApply to null, and the assignments below use that
                                    // value.
                                    ShaderDictionary.TryGetValue(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ShaderName,out shaderToApply);
                                    // There are two modes. ApplyToAll targets every renderer under
                                    // ChildPath. Otherwise only the MeshRenderer on the ChildPath
                                    // object is targeted, and only when UsingMeshRenderer is set.
                                    // With neither flag no shader is assigned, but the property
                                    // edits below still run.
                                    if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ApplyToAll)
                                    {
                                        // ChildPath is resolved relative to the prefab root with
                                        // FindChild. Renderers on that child and on its active
                                        // descendants are included.
                                        foreach (var item in PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).GetComponentsInChildren<Renderer>())
                                        {
                                            // Exclusion here matches on the renderer's game object
                                            // name, unlike automation, which matches on the shader
                                            // name.
                                            if (!CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].NamesToExlude.Contains(item.gameObject.name))
                                            {
                                            // MaterialIndex picks one slot in each renderer's
                                            // materials array, so every renderer in the set needs
                                            // more materials than the index. For index 1, each
                                            // renderer needs at least two materials.
                                            item.materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].shader = shaderToApply;
                                            PluginSetup.logSource.LogDebug("Adding shader with name: " + shaderToApply.name + " to " + item.gameObject.name);
                                            }
                                            else
                                            {
                                                PluginSetup.logSource.LogDebug("Detecting that the object is excluded! Object Name: " + item.gameObject.name);
                                            }
                                    }
                                }
                                else
                                {
                                    // This mode expects a MeshRenderer directly on the ChildPath
                                    // object. Renderers on that object's children are not touched.
                                    if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].UsingMeshRenderer)
                                    {
                                        PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].shader = shaderToApply;
                                        PluginSetup.logSource.LogDebug("Adding shader with name: " + shaderToApply.name + " To Child: "+ CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath+" Attached to CreatedPrefab: "+PrefabWithShadersToAdd.name);
                                    }
                                }
                                // Property edits always target the MeshRenderer on the ChildPath
                                // object at MaterialIndex, even when ApplyToAll spread the shader
                                // over many renderers. Each edit's three flags are checked
                                // separately, so an edit with both IsColor and IsFloat set makes
                                // both calls. Each call is skipped when the material lacks the
                                // named property.
                                if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].PropertyEdits.Count > 0)
                                {
                                    foreach (var PropertyEditInfo in CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].PropertyEdits)
                                    {
                                        if (PropertyEditInfo.IsColor&& PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].HasProperty(PropertyEditInfo.PropertyToEdit))
                                        {
                                            PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].SetColor(PropertyEditInfo.PropertyToEdit,PropertyEditInfo.ColorValue);
                                            PluginSetup.logSource.LogDebug("Overriding color property: " + PropertyEditInfo.PropertyToEdit);
                                        }
                                        if (PropertyEditInfo.IsFloat && PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].HasProperty(PropertyEditInfo.PropertyToEdit))
                                        {
                                            PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].SetFloat(PropertyEditInfo.PropertyToEdit, PropertyEditInfo.FloatValue);
                                            PluginSetup.logSource.LogDebug("Overriding float property: " + PropertyEditInfo.PropertyToEdit);
                                        }
                                        if (PropertyEditInfo.IsBool && PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].HasProperty(PropertyEditInfo.PropertyToEdit))
                                        {
                                            // For the bool case, the property name is passed as a
                                            // shader keyword and enabled or disabled. It goes
                                            // through the same HasProperty check used for colors
                                            // and floats.
                                            PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].ShaderInfo[k].MaterialIndex].SetKeywordEnabled(PropertyEditInfo.PropertyToEdit, PropertyEditInfo.BoolValue);
                                            PluginSetup.logSource.LogDebug("Overriding bool property: " + PropertyEditInfo.PropertyToEdit);
                                        }
                                    }
                                }
                            }
                        }
                        // Geomorph setup adds level-generation components to the prefab. It can
                        // add an LG_Geomorph on the root, then adds an AI graph source, gates and
                        // markers for each configured area.
                        if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].isGeomorph)
                        {
                                if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].AddGeomorphComponent)
                                {
                                    // The new LG_Geomorph points back at its own prefab and uses
                                    // the default shape type. Its plugs, spawners, areas and
                                    // random selectors start empty, and nothing here puts config
                                    // data into those collections.
                                    LG_Geomorph GeomorphComponent = PrefabWithShadersToAdd.AddComponent<LG_Geomorph>();
                                    GeomorphComponent.m_geoPrefab = PrefabWithShadersToAdd;
                                    GeomorphComponent.m_goShapeType=default(LG_GeomorphShapeType);
                                    GeomorphComponent.m_plugs=new Il2CppSystem.Collections.Generic.List<LevelGeneration.LG_Plug>();
                                    GeomorphComponent.m_prefabSpawners=new Il2CppReferenceArray<LevelGeneration.LG_PrefabSpawner>(0);
                                    GeomorphComponent.m_areas=new Il2CppReferenceArray<LevelGeneration.LG_Area>(0);
                                    GeomorphComponent.m_randomSelectors=new Il2CppReferenceArray<LevelGeneration.LG_RandomSelectorBase>(0);
                                    PluginSetup.logSource.LogWarning("Attaching geomorph and geomorphnodevolume to GameObject: "+PrefabWithShadersToAdd.name);
                                }
                                // Areas are processed whether or not AddGeomorphComponent added an
                                // LG_Geomorph above.
                                for (int AreaIndex = 0; AreaIndex < CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas.Count; AreaIndex++)
                                {
                                   // Each area is found through ChildPathForArea relative to the
                                   // prefab root. The AI graph, gate and marker paths below are
                                   // resolved relative to this area object, not to the root.
                                   var FoundChildRootArea = PrefabWithShadersToAdd.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].ChildPathForArea).gameObject;
                                     
                                if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].AddAreaComponent)
                                {
                                        FoundChildRootArea.gameObject.AddComponent<LG_Area>();
                                }
                                    // The AI graph source is added for every area, whether or not
                                    // AddAreaComponent put an LG_Area on the area root.
                                    FoundChildRootArea.gameObject.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].AIGraphSourcePath).gameObject.AddComponent<LG_AreaAIGraphSource>();

                                    if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].GatePaths.Length>0)
                                    {
                                        for (int GateIndex = 0; GateIndex < CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].GatePaths.Length; GateIndex++)
                                        {
                                            // Each gate path gets an LG_Plug. All gates in one
                                            // area share the single SubComplexTypeForGates value.
                                            var Gate = FoundChildRootArea.gameObject.transform.FindChild(CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].GatePaths[GateIndex]).gameObject.AddComponent<LG_Plug>();
                                            Gate.m_subComplex = CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].SubComplexTypeForGates;
                                            PluginSetup.logSource.LogWarning("Adding gate to ChildPath: " + CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].GatePaths[GateIndex]);
                                        }
                                        
                                    }
                                    if (CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].Markers.Count>0)
                                    {
                                        // Each marker adds a producer component at MarkerPath,
                                        // relative to the area, and sets its marker data block ID
                                        // from MarkerPersistentID.
                                        foreach (var Marker in CustomPrefabsConfigSetup.CustomPrefabInfo[i].OnGameStart[j].Areas[AreaIndex].Markers)
                                        {
                                            // 1 = Refinery, 2= TDU, 3 = FW Delta
                                            switch (Marker.MarkerType)
                                            {
                                                case 1:
                                                    var RefineryMarker = FoundChildRootArea.gameObject.transform.FindChild(Marker.MarkerPath).gameObject.AddComponent<MiningRefineryMarkerProducer>();
                                                    RefineryMarker.m_markerDataBlockID = Marker.MarkerPersistentID;
                                                    PluginSetup.logSource.LogWarning("Adding MiningRefineryMarker");
                                                    break;
                                                case 2:
                                                    var TDUMarker = FoundChildRootArea.gameObject.transform.FindChild(Marker.MarkerPath).gameObject.AddComponent<TechDataCenterMarkerProducer>();
                                                    TDUMarker.m_markerDataBlockID = Marker.MarkerPersistentID;
                                                    PluginSetup.logSource.LogWarning("Adding TechDataCenterMarker");
                                                    break;
                                                case 3:
                                                    var FWDMarker = FoundChildRootArea.gameObject.transform.FindChild(Marker.MarkerPath).gameObject.AddComponent<ServiceFloodwaysMarkerProducer>();
                                                    FWDMarker.m_markerDataBlockID = Marker.MarkerPersistentID;
                                                    PluginSetup.logSource.LogWarning("Adding ServiceFloodwaysMarker");
                                                    break;
                                                // Any other MarkerType is skipped with no component
                                                // added and nothing logged.
                                                default:
                                                    break;
                                            }
                                  
                                        }
                                    }
                                }

                        }

                    }
                }
                }
            }
            

        /// <summary>
        /// The HarmonyPatch attribute targets StartMainGame.Awake, so this runs each time that
        /// method returns. The plugin's runtime wiring all happens here.
        /// </summary>
        [HarmonyPatch(typeof(StartMainGame), nameof(StartMainGame.Awake))]
        public static void Postfix()
        {
            // Both loaders are deferred to asset events because they read loaded data: prefabs
            // from the asset API and enemy data blocks. Each run of this postfix adds one more
            // subscriber to each event.
            GTFO.API.AssetAPI.OnAssetBundlesLoaded += new Action(() => { AttachShadersToObject(); });
            AssetShardManager.OnEnemyAssetsLoaded += new Action(() => { FindPouncerData(); });

            // Each CreateAndPatchAll call creates a new Harmony instance and applies the patch
            // attributes found on the given type. A patch class left out of this list is never
            // applied.
            Harmony.CreateAndPatchAll(typeof(LG_SecurityDoor_Locks_SetupForChainedPuzzle_Postfix));
            Harmony.CreateAndPatchAll(typeof(ReactorLightsOff.Patches.LG_DimensionPortal_Setup_Postfix));
            Harmony.CreateAndPatchAll(typeof(Builder_BuildDone_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_WardenObjective_OnBuildDone_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_WardenObjective_Reactor_Update_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_PowerGenerator_Core_Setup_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_PowerGenerator_Core_SyncStatusChanged_Postfix));
            Harmony.CreateAndPatchAll(typeof(ES_Dead_CommonEnter_Postfix));
            Harmony.CreateAndPatchAll(typeof(PlayerAgent_Update_Postfix));
            Harmony.CreateAndPatchAll(typeof(ChainedPuzzleInstance_SetupMovement_Postfix));
            Harmony.CreateAndPatchAll(typeof(Builder_Build_Postfix));
            Harmony.CreateAndPatchAll(typeof(EnemyAgent_Setup_Postfix));
            Harmony.CreateAndPatchAll(typeof(ResetManager));
            Harmony.CreateAndPatchAll(typeof(CP_BasicMovable_UpdateMovementRoutine_Postfix));
            Harmony.CreateAndPatchAll(typeof(CP_PlayerScanner_StopScan_Postfix));
            Harmony.CreateAndPatchAll(typeof(GS_InLevel_Enter_Postfix));
            Harmony.CreateAndPatchAll(typeof(ReactorLightsOff.Patches.GameStateManager_Update_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_ComputerTerminalCommandInterpreter_ReceiveCommand_Postfix));
            Harmony.CreateAndPatchAll(typeof(BulletWeapon_UnWield_Postfix));
            Harmony.CreateAndPatchAll(typeof(BulletWeapon_Update_Postfix));
            Harmony.CreateAndPatchAll(typeof(MWS_Charge_Exit_Postifx));
            Harmony.CreateAndPatchAll(typeof(MWS_Charge_Enter_Postfix));
            Harmony.CreateAndPatchAll(typeof(ElevatorShaftLanding_OnBuildDone_Postfix));
            Harmony.CreateAndPatchAll(typeof(OnCheckPointSavedManager));
            Harmony.CreateAndPatchAll(typeof(LG_PopulateFunctionMarkersInZoneJob_TriggerFunctionBuilder_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_Distribute_WardenObjective_Build_Prefix));
            Harmony.CreateAndPatchAll(typeof(BioGearSetup));
            Harmony.CreateAndPatchAll(typeof(BulletWeapon_UpdateAmmoStatus_Postfix));
            Harmony.CreateAndPatchAll(typeof(BulletWeapon_Fire_Postfix));
            Harmony.CreateAndPatchAll(typeof(Snet_SessionHub_OnJoin_Postfix));
            Harmony.CreateAndPatchAll(typeof(Snet_SessionHub_OnLeave_Postfix));
            Harmony.CreateAndPatchAll(typeof(LG_WardenObjective_Reactor_Start_Postfix));
            Harmony.CreateAndPatchAll(typeof(PlayerAgent_Setup_Postfix));
            Harmony.CreateAndPatchAll(typeof(ReloadGamedata));
            Harmony.CreateAndPatchAll(typeof(TerminalUplinkPuzzle_OnStartSequence_Postfix));


            Harmony.CreateAndPatchAll(typeof(GetBackInElevatorPatches));

            // Injected types must be registered with IL2CPP before any of them is added as a
            // component or looked up by type, as FindSecurityTokenManager does with
            // SecurityTokenManager.
            ClassInjector.RegisterTypeInIl2Cpp<EnemyProximityScript>();
            ClassInjector.RegisterTypeInIl2Cpp<ReactorLightsOff.GameScripts.TerminalCommandTeleporter>();
            ClassInjector.RegisterTypeInIl2Cpp<TimedDoorUnlock>();
            ClassInjector.RegisterTypeInIl2Cpp<HackSecurityDoorScript>();
            ClassInjector.RegisterTypeInIl2Cpp<GeneratorReactorScript>();
            ClassInjector.RegisterTypeInIl2Cpp<DeathCheckScript>();
            ClassInjector.RegisterTypeInIl2Cpp<TerminalAlarm>();
            ClassInjector.RegisterTypeInIl2Cpp<PlayerTemperatureManager>();
            ClassInjector.RegisterTypeInIl2Cpp<ZoneTemperatureScript>();
            ClassInjector.RegisterTypeInIl2Cpp<TerminalDummyBackDoorScript>();
            ClassInjector.RegisterTypeInIl2Cpp<TerminalGatherReactorCheckScript>();
            ClassInjector.RegisterTypeInIl2Cpp<CorruptedTerminalDummyScript>();
            ClassInjector.RegisterTypeInIl2Cpp<CP_BasicMovableSpeedController>();
            ClassInjector.RegisterTypeInIl2Cpp<LightsOnTerminalScript>();
            ClassInjector.RegisterTypeInIl2Cpp<DummyScript>();
            ClassInjector.RegisterTypeInIl2Cpp<HSUActivatorReactorScript>();
            ClassInjector.RegisterTypeInIl2Cpp<UplinkTerminalReactorScript>();
            ClassInjector.RegisterTypeInIl2Cpp<TimedExpeditionManager>();
            ClassInjector.RegisterTypeInIl2Cpp<CustomFogSphereHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<RandomTerminalUplinkScript>();
            ClassInjector.RegisterTypeInIl2Cpp<PlayerAgentBoosterEffectHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<BioSentryScript>();
            ClassInjector.RegisterTypeInIl2Cpp<ReactorScriptManager>();
            ClassInjector.RegisterTypeInIl2Cpp<SecurityTokenManager>();
            ClassInjector.RegisterTypeInIl2Cpp<SecurityTokenScript>();
            ClassInjector.RegisterTypeInIl2Cpp<GetBackToElevatorController>();
            ClassInjector.RegisterTypeInIl2Cpp<MovingPlatformScript>();
            ClassInjector.RegisterTypeInIl2Cpp<GunRetrievalInteract>();
            ClassInjector.RegisterTypeInIl2Cpp<ZoneOxygenSettings>();
            ClassInjector.RegisterTypeInIl2Cpp<PlayerOxygenManager>();
            ClassInjector.RegisterTypeInIl2Cpp<OxygenRefillStationScript>();

            // Event names are plain strings. Sender and receiver must both register the same name
            // with the same payload type for a packet to reach its handler.
            GTFO.API.NetworkAPI.RegisterEvent<EnemyCounterSync.EnemySync>("Enemy_Count_Sync", (senderId, packet) =>
            {
                // This handler passes the constant 1 in the sender-ID position of
                // IncreaseEnemyObjectiveCount and logs the real senderId separately. The
                // Enemy_Count_Sync_Action_Test event binds the same method directly and so passes
                // the real sender.
                SyncingManager.IncreaseEnemyObjectiveCount(1, packet);
                PluginSetup.logSource.LogDebug($"Received Count Event From {senderId}: Updating Count");
            });

            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.BoosterSync>("Booster_Sync", (senderId, packet) =>
            {
                // Unpacks the booster packet into character index, effect modifier and amount
                // before handing it on.
                SyncingManager.SyncBoostersWithOthers(packet.CharacterIndex, packet.BoosterEffectModifierInt, packet.BoosterEffectAmount);
            });
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.TimeSync>("TimedExpeditionSync", (senderId, packet) =>
            {
                // Both timed-expedition events go through the static Current instance of
                // TimedExpeditionManager.
                TimedExpeditionManager.Current.UpdateClient(packet);
            });
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DummyStruct>("TimedExpeditionFail", (senderId, packet) =>
            {
                TimedExpeditionManager.Current.SynExpeditionFail(senderId, packet);
            });

            // The events below bind existing handlers by method group. Each handler must take the
            // sender ID and the packet type named in its RegisterEvent call.
            GTFO.API.NetworkAPI.RegisterEvent<EnemyCounterSync.EnemySync>("Enemy_Count_Sync_Action_Test", SyncingManager.IncreaseEnemyObjectiveCount);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DoorChangeStruct>("Randomized_Scan_Sync", Builder_BuildDone_Postfix.SyncDoorChange);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.RandomTerminalAlarmSync>("Terminal_Alarm_Sync", SyncingManager.RandomTerminalSync);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.LightsOnTerminalObjectiveStruct>("Lights_On_Objective_Sync", SyncingManager.IncreaseTerminalPowerZoneIndex);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.OutputSyncStruct>("Sync_Terminal_Output", SyncingManager.SyncTerminalOutput);

            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DummyStruct>("Sync_CheckPoint_Save", OnCheckPointSavedManager.SyncCheckPointSaved);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DummyStruct>("Sync_CheckPoint_Reload", ResetManager.SyncCheckPointReload);

            // Elevator sync is split over four events: countdown state, spawn, completion and the
            // countdown timer. The timer event reuses the TimeSync packet type of the timed
            // expedition.
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.ElevatorSync>("Sync_Elevator_Countdown", SyncingManager.SyncElevator);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DummyStruct>("Sync_Elevator_Spawn", SyncingManager.SpawnElevator);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.DummyStruct>("Sync_Elevator_Complete", SyncingManager.SyncElevatorComplete);
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.TimeSync>("Sync_Elevator_Timer", SyncingManager.SynElevatorCountdownTimer);

            // Both security-token events first resolve the target manager from the door location
            // in the packet. If the level is not built, or the zone, door or component is missing,
            // the packet is logged and dropped rather than applied.
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.SecurityTokenStruct>("Sync_Security_Token_Count", (senderId, packet) =>
            {
                SecurityTokenManager manager = FindSecurityTokenManager(packet);
                if (manager == null)
                {
                    PluginSetup.logSource.LogDebug($"Ignoring security token count from {senderId}: no matching security door");
                    return;
                }
                manager.SyncCountIncrease(packet);
            });
            GTFO.API.NetworkAPI.RegisterEvent<PublicStructClass.SecurityTokenStruct>("Sync_Security_Manager_Setup", (senderId, packet) =>
            {
                SecurityTokenManager manager = FindSecurityTokenManager(packet);
                if (manager == null)
                {
                    PluginSetup.logSource.LogDebug($"Ignoring security manager setup from {senderId}: no matching security door");
                    return;
                }
                manager.SyncSetup(packet);
            });
        }

        /// <summary>
        /// Resolves a packet's door location to the SecurityTokenManager on the source security
        /// door of that zone. It returns null at the first missing step: no floor, a zone lookup
        /// that fails or yields null, no source gate or spawned door, a door that is not an
        /// LG_SecurityDoor, or a door without the component.
        /// </summary>
        private static SecurityTokenManager FindSecurityTokenManager(PublicStructClass.SecurityTokenStruct packet)
        {
            LG_Zone zone;
            // CurrentFloor is null before a level is built. The layer goes through byte before the
            // enum cast, so only its low byte counts.
            if (Builder.CurrentFloor == null || !Builder.CurrentFloor.TryGetZoneByLocalIndex((eDimensionIndex)packet.DoorDimensionIndex, (LG_LayerType)(byte)packet.DoorLayer, (eLocalZoneIndex)packet.DoorZoneIndex, out zone) || zone == null)
                return null;
            if (zone.m_sourceGate == null || zone.m_sourceGate.SpawnedDoor == null)
                return null;
            // TryCast yields null when the spawned door is some other door type, so only security
            // doors can supply a manager through this lookup.
            LG_SecurityDoor door = zone.m_sourceGate.SpawnedDoor.TryCast<LG_SecurityDoor>();
            if (door == null)
                return null;
            // GetComponent returns null when the door has no SecurityTokenManager. Callers treat
            // that the same as any other failed lookup.
            return door.gameObject.GetComponent<SecurityTokenManager>();
        }
    }
}
