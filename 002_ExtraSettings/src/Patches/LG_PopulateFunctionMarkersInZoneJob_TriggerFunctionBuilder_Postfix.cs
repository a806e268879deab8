/*
 * Spawns configured custom prefabs into a generated level and wires up game-function components on
 * them, through three Harmony patches that share static state. The postfix on the zone
 * function-marker job runs only while IsFirstTime and Builder_Build_Postfix.CustomPrefabsActive
 * are both true. It walks the selected level's AllPrefabs list, creates one root object per entry
 * inside its configured zone area, and then applies transform, shader, child, terminal, fog, HSU,
 * generator, reactor and light settings to it. The AI-graph prefix, gated by isFirstTimeHiding,
 * disables named children of configured areas. Both flags are only set back to false in this
 * class, each after one full pass. HSUs and activators spawned here get a DummyScript, which the
 * WO_HSUFindTakeSample prefix searches for to repoint the objective at a spawned unit.
 */
using AK;
using AssetShards;
using ChainedPuzzles;
using CullSceneExteriorStuff;
using ExtraSettings.ConfigFiles;
using ExtraSettings.GameScripts;
using FX_EffectSystem;
using GameData;
using GTFO.API;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using LevelGeneration;
using Localization;
using Player;
using Robot;
using SNetwork;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

namespace ExtraSettings.Patches
{
    /// <summary>
    /// Groups the patches and the two one-shot flags. All config reads follow one path: entry 0 of
    /// CustomPrefabInfo, then the InLevelGeneration element picked by
    /// Builder_Build_Postfix.CustomPrefabStaticIndex, then one AllPrefabs entry.
    /// </summary>
    public static class LG_PopulateFunctionMarkersInZoneJob_TriggerFunctionBuilder_Postfix
    {
        /// <summary>
        /// Runs before the sample objective sets up its function object. For every object carrying
        /// DummyScript that also has an LG_HSU, the objective's unit is replaced with that one, the
        /// object passed in is destroyed and it and the setup component are cleared. When several
        /// marked units exist, the last one found wins.
        /// </summary>
        [HarmonyPatch(typeof(WO_HSUFindTakeSample), nameof(WO_HSUFindTakeSample.OnSetupFunctionGO))]
        [HarmonyPrefix]
        public static void Prefix(ref GameObject GO, ref Component setupComponent, WO_HSUFindTakeSample __instance)
        {
            // FindObjectsOfType returns only active, loaded DummyScript instances. Both HSUs and
            // activators spawned by Postfix carry that component, so this loop visits both kinds.
            foreach(var obj in UnityEngine.Object.FindObjectsOfType<DummyScript>())
            {
                if (obj != null)
                {
                    // Unity's implicit bool on a component is false when no LG_HSU is attached.
                    // Activators tagged with DummyScript are therefore passed over, and only
                    // spawned HSUs trigger the swap.
                    if (obj.GetComponent<LG_HSU>())
                    {
                        __instance.m_hsu = obj.GetComponent<LG_HSU>();
                        // GO and setupComponent are ref parameters, so clearing them changes what
                        // the original OnSetupFunctionGO receives once this prefix returns. Unity
                        // defers Destroy to the end of the frame, so the object still exists
                        // briefly after this call.
                        setupComponent = null;
                        UnityEngine.Object.Destroy(GO);
                        GO = null;
                        PluginInfo.PluginSetup.logSource.LogDebug("Attempting to stop an HSU spawn");
                    }
                }
            }
        }

        /// <summary>
        /// Gate for Postfix. It must be true when the population job finishes for anything to
        /// spawn. Postfix clears it after its loop, so later Build calls of that job do nothing
        /// until it is set true again.
        /// </summary>
        public static bool IsFirstTime = false;
        /// <summary>
        /// Gate for the area-hiding prefix. It is cleared after one pass in the same way that
        /// IsFirstTime is cleared by Postfix.
        /// </summary>
        public static bool isFirstTimeHiding = false;



        /// <summary>
        /// Runs before the AI graph preparation job builds. For every AllPrefabs entry with
        /// HideArea set, it disables each child listed in ObjectsToHide under that entry's area. It
        /// does nothing unless custom prefabs are active and isFirstTimeHiding is true.
        /// </summary>
        [HarmonyPatch(typeof(LG_BuildAIGraphJob_Prepare), nameof(LG_BuildAIGraphJob_Prepare.Build))]
        [HarmonyPrefix]
        public static void Prefix(LG_BuildAIGraphJob_Prepare __instance)
        {
            // The level's prefab config is only indexed when custom prefabs are active, so
            // CustomPrefabStaticIndex is only relied on in that case.
            if (Builder_Build_Postfix.CustomPrefabsActive)
            {
                if(isFirstTimeHiding)
                {
                    // Every entry is visited, even ones that hide nothing, because the zone and
                    // area lookups happen before the HideArea test.
                    for(int a = 0; a < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs.Count; a++)
                    {
                        LG_Zone zone;
                        // The zone is addressed by three values from the entry, passed in this
                        // order: dimension index, layer, then local zone index. The out value is
                        // the zone whose areas are indexed next.
                        Builder.CurrentFloor.TryGetZoneByLocalIndex(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneDimensionIndex
                        , PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneLayer, PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneIndex,
                        out zone);
                        // AreaIndex is a position in the zone's m_areas list. For example,
                        // AreaIndex 0 is the zone's first area and AreaIndex 2 is its third.
                        LG_Area area = zone.m_areas[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].AreaIndex];
                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HideArea)
                        {
                            for(int z = 0; z < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ObjectsToHide.Length; z++)
                            {
                                // ObjectsToHide entries are paths relative to the area root.
                                // FindChild follows slash-separated segments, so a path like A/B
                                // reaches grandchild B under child A. SetActive(false) disables
                                // that object and everything below it without destroying it.
                                area.gameObject.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ObjectsToHide[z]).gameObject.SetActive(false);
                            }
                            PluginInfo.PluginSetup.logSource.LogDebug("Hiding stuff in " + area.name);
                        }
                    }
                    // The flag is cleared only after the whole list is processed, so every
                    // configured area is handled in this one call.
                    isFirstTimeHiding = false;
                }
            }
        }
        

        /// <summary>
        /// Runs after the zone function-marker population job builds. Per entry the work runs in a
        /// fixed order: obtain the root, parent and place it, override shaders, edit children, then
        /// terminals, fog spheres, HSU activator, HSU, generators, generator cluster, reactor and
        /// lights. Later steps find children of FinalObj by path, so renames made during child
        /// editing are already in effect when they run.
        /// </summary>
        [HarmonyPatch(typeof(LG_PopulateFunctionMarkersInZoneJob), nameof(LG_PopulateFunctionMarkersInZoneJob.Build))]
        [HarmonyPostfix]
        public static void Postfix()
        {
            // Checked first, so every Build after the first completed pass returns at once.
            if (IsFirstTime)
            {
                if (Builder_Build_Postfix.CustomPrefabsActive)
                {
                    // Each entry yields exactly one root object, FinalObj, before any optional
                    // feature flag is examined.
                    for(int a = 0; a < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs.Count; a++)
                    {
                        LG_Zone zone;
                        // The zone lookup is the same as in the hiding prefix: dimension, layer
                        // and local zone index, taken from this entry.
                        Builder.CurrentFloor.TryGetZoneByLocalIndex(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneDimensionIndex
                        , PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneLayer, PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ZoneIndex,
                        out zone);
                        LG_Area area = zone.m_areas[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].AreaIndex];
                        // Starts as null. Exactly one of the three branches below assigns it.
                        GameObject FinalObj = null;
                        // PrefabPathOrNameToFind is read in two ways. With UsePrefabPath it is an
                        // asset path for an already loaded asset. Otherwise it is the name or
                        // scene path of a live object to copy. SpawnEmptyGameobject takes
                        // precedence over both and ignores the field.
                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].SpawnEmptyGameobject == true)
                        {
                            // A new empty object starts at the world origin with no parent and no
                            // components beyond its Transform.
                            FinalObj = new GameObject();
                            PluginInfo.PluginSetup.logSource.LogDebug("Creating Empty GameObject!");
                        }
                        else
                        {
                            if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].UsePrefabPath == true)
                            {
                                // GetLoadedAsset looks up an asset that is already loaded by its
                                // path. Il2CppInterop's TryCast gives null when the asset is not a
                                // GameObject.
                                GameObject obj = AssetAPI.GetLoadedAsset(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PrefabPathOrNameToFind).TryCast<GameObject>();
                                // Instantiate makes a scene copy and leaves the asset itself
                                // unchanged. The copy has no parent until the parenting step
                                // below.
                                FinalObj = UnityEngine.Object.Instantiate(obj);
                                PluginInfo.PluginSetup.logSource.LogDebug("Using PrefabPath to spawn gameObject!");
                            }
                            else
                            {
                                // GameObject.Find searches only active objects in loaded scenes,
                                // matching by name, or by hierarchy path when the string contains
                                // a slash.
                                GameObject Obj = UnityEngine.GameObject.Find(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PrefabPathOrNameToFind);
                                // The copy carries over the found object's components and current
                                // state, including any changes made to it at runtime.
                                FinalObj = UnityEngine.Object.Instantiate(Obj);
                                PluginInfo.PluginSetup.logSource.LogDebug("Spawning Prefab From Finding Other GameObject!");
                            }
                        }

                        // Child paths used later are resolved relative to this root, so the root's
                        // own name never appears in them. The name only matters for logs and for
                        // other code that looks the object up by name.
                        FinalObj.name = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].prefabName;
                        // Assigning transform.parent keeps the current world pose. The lines that
                        // follow then overwrite position, rotation and scale, so the pose kept
                        // here is discarded.
                        FinalObj.transform.parent = area.transform;
                        // useLocalPosition decides whether PrefabPosition is an offset from the
                        // area or a world point. For example, with an unrotated, unscaled area at
                        // (100,0,50) and PrefabPosition (2,0,3), the local choice gives world
                        // (102,0,53) and the other gives (2,0,3).
                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].useLocalPosition == true)
                        {
                            FinalObj.transform.localPosition = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PrefabPosition;

                        }
                        else
                        {
                            FinalObj.transform.position = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PrefabPosition;
                        }
                        // Rotation and scale are always applied as local values relative to the
                        // area, even when position was set in world space.
                        FinalObj.transform.localEulerAngles = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].EulerAngles;
                        FinalObj.transform.localScale = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].localScale;
                        // Each OverridedShaderInfo entry targets one material slot, chosen by
                        // MaterialIndex, on the MeshRenderer of the child at ChildPath. Entries
                        // are applied in list order, so two entries for the same slot end with the
                        // later one's shader.
                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverrideShaders == true)
                        {
                            if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo.Count > 0)
                            {
                                for(int b = 0; b < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo.Count; b++)
                                {
                                    Shader shad;
                                    // A name missing from the dictionary leaves shad null: the
                                    // assignment below then clears that material's shader, and the
                                    // log line names no shader.
                                    PluginInfo.StartGame_Awake_Postfix.ShaderDictionary.TryGetValue(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ShaderName, out shad);
                                    // The shader is swapped only when UsingMeshRenderer is set.
                                    // The property edits below always go through the child's
                                    // MeshRenderer, so with the flag off they act on the
                                    // material's existing shader. Reading Renderer.materials gives
                                    // this renderer its own material instances, so the shared
                                    // material used by other objects is not altered.
                                    if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].UsingMeshRenderer == true)
                                    {
                                        FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].shader = shad;
                                    }
                                    // Each PropertyEdit checks IsColor, IsFloat and IsBool
                                    // independently. One edit with several flags set therefore
                                    // applies several kinds of value to the same property name.
                                    foreach(ShaderPropertiesEdit edits in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].PropertyEdits)
                                    {
                                        if(edits.IsColor)
                                        {
                                            // HasProperty checks against the material's current
                                            // shader, which may have just been replaced. A name
                                            // the shader lacks is skipped, and no log line is
                                            // written for it.
                                            if(FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].HasProperty(edits.PropertyToEdit) == true)
                                            {
                                                FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].SetColor(edits.PropertyToEdit, edits.ColorValue);
                                                PluginInfo.PluginSetup.logSource.LogDebug("Overriding color property: " + edits.PropertyToEdit);
                                            }
                                        }
                                        if(edits.IsFloat)
                                        {
                                            // Float edits follow the same gating as colors: the
                                            // child, material index and property name must all
                                            // resolve before FloatValue is written.
                                            if(FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].HasProperty(edits.PropertyToEdit) == true)
                                            {
                                                FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].SetFloat(edits.PropertyToEdit, edits.FloatValue);
                                                PluginInfo.PluginSetup.logSource.LogDebug("Overriding float property: " + edits.PropertyToEdit);
                                            }
                                        }
                                        if(edits.IsBool)
                                        {
                                            // The bool edit passes the name and BoolValue to
                                            // SetKeywordEnabled, but it is still gated on
                                            // HasProperty with that same name, like the other two
                                            // kinds.
                                            if(FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].HasProperty(edits.PropertyToEdit) == true)
                                            {
                                                FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath).gameObject.GetComponent<MeshRenderer>().materials[PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].MaterialIndex].SetKeywordEnabled(edits.PropertyToEdit, edits.BoolValue);
                                                PluginInfo.PluginSetup.logSource.LogDebug("Overriding bool property: " + edits.PropertyToEdit);
                                            }
                                        }
                                    }
                                    PluginInfo.PluginSetup.logSource.LogDebug("Overriding shader with name: " + shad?.name + " To Child: " + PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].OverridedShaderInfo[b].ChildPath + " Attached to CreatedPrefab: " + FinalObj.name);
                                }
                            }
                        }
                        // ChildOverrides run in list order, and each rename takes effect at once.
                        // For example, after an entry renames child Door to Gate, a later
                        // ChildPath (here, or in the terminal, fog, HSU or light settings) must
                        // say Gate, because Door no longer resolves.
                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].EditChildren == true)
                        {
                            if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides.Count > 0)
                            {
                                for(int b = 0; b < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides.Count; b++)
                                {
                                    GameObject child = null;
                                    // With CreateEmptyGameObject the child is a new object at the
                                    // world origin with no parent. ChildPath is not used to find
                                    // it, though it still appears in the log line below.
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].CreateEmptyGameObject)
                                    {
                                        child = new GameObject();
                                    }
                                    else
                                    {
                                        child = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].ChildPath).gameObject;
                                    }
                                    child.name = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].name;
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].HideObject == true)
                                    {
                                        // Hiding happens before any cloning, and Instantiate
                                        // copies the active state. Clones of a hidden child
                                        // therefore start inactive as well.
                                        child.gameObject.SetActive(false);
                                    }
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].ChangeChildPosition == true)
                                    {
                                        child.transform.position = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].NewChildPosition;
                                    }
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].ChangeChildRotation == true)
                                    {
                                        child.transform.eulerAngles = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].NewChildRotation;
                                    }
                                    // Position and rotation above are set in world space, but
                                    // scale here is local. Under a parent scaled by 2, a
                                    // NewChildScale of 1 gives the child a world size of 2.
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].ChangeChildScale == true)
                                    {
                                        child.transform.localScale = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].NewChildScale;
                                    }
                                    if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].CloneChild == true)
                                    {
                                        foreach(DuplicatedChildObject obj in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].NewChildInformation)
                                        {
                                            // Each NewChildInformation entry makes one copy of
                                            // child after all the edits above. The copy inherits
                                            // the new name, visibility, pose and components, then
                                            // receives its own name.
                                            GameObject clone = UnityEngine.Object.Instantiate(child);
                                            clone.name = obj.name;
                                            // With UseOtherAlign the clone takes its world
                                            // position from the child of FinalObj at
                                            // ChildPathToAttachTo. It also takes that child's
                                            // world rotation and local scale, unless
                                            // overrideRotation or overrideScale supplies them. In
                                            // this branch the clone's parent is never set, so it
                                            // stays at the scene root where Instantiate placed it.
                                            if(obj.UseOtherAlign == true)
                                            {
                                                clone.transform.position = FinalObj.transform.FindChild(obj.ChildPathToAttachTo).transform.position;
                                                if(obj.overrideRotation == true)
                                                {
                                                    clone.transform.eulerAngles = obj.DuplicatedChildRotation;
                                                }
                                                else
                                                {
                                                    clone.transform.eulerAngles = FinalObj.transform.FindChild(obj.ChildPathToAttachTo).transform.eulerAngles;
                                                }
                                                if(obj.overrideScale == true)
                                                {
                                                    clone.transform.localScale = obj.DuplicatedChildScale;
                                                }
                                                else
                                                {
                                                    clone.transform.localScale = FinalObj.transform.FindChild(obj.ChildPathToAttachTo).transform.localScale;
                                                }
                                            }
                                            else
                                            {
                                                clone.transform.position = obj.DuplicatedChildPosition;
                                                clone.transform.eulerAngles = obj.DuplicatedChildRotation;
                                                clone.transform.localScale = obj.DuplicatedChildScale;
                                                // The parent is assigned after the pose. Reparenting
                                                // keeps world position and rotation, so the clone
                                                // stays at DuplicatedChildPosition under child's
                                                // parent. Its localScale is recomputed to keep its
                                                // world size, so DuplicatedChildScale ends up acting
                                                // as a world-space scale.
                                                clone.transform.parent = child.transform.parent;
                                            }

                                            PluginInfo.PluginSetup.logSource.LogDebug("Creating clone of " + child.name + " || New object name: " + clone.name);
                                        }    
                                    }
                                    PluginInfo.PluginSetup.logSource.LogDebug("Editing child: " + child.name + " With path: " + PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ChildOverrides[b].ChildPath);
                                }
                            }
                        }
                        // isTerminal uses the LG_ComputerTerminal already on the root object, so
                        // it fits roots that are themselves terminal copies. HasTerminal below
                        // spawns new terminals under children instead.
                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].isTerminal == true)
                        {
                            LG_ComputerTerminal comp = FinalObj.GetComponent<LG_ComputerTerminal>();
                            // Setup runs with the configured start state first. The terminal then
                            // gets the area's course node and is added to the zone's
                            // TerminalsSpawnedInZone list next to the zone's other terminals.
                            comp.Setup(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].TerminalStartState);
                            comp.m_terminalItem.SpawnNode = area.m_courseNode;
                            zone.TerminalsSpawnedInZone.Add(comp);
                            if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].lockTerminalWithPassword == true)
                            {
                                // Password locking is not applied here. The terminal and its
                                // PasswordPlacements are queued on
                                // SyncingManager.TerminalsNeedingPasswords, and this method does
                                // nothing further with them.
                                ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords.Add(new Managers.TerminalLatePaswords() { Terminal = comp, SelectionData = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PasswordPlacements });
                            }

                            if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].isWardenObjective == true)
                            {
                                // Every objective setup call passes 0. A
                                // TerminalObjectiveSetupType not listed in the switch leaves the
                                // terminal as an ordinary one, with no log line.
                                switch(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].TerminalObjectiveSetupType)
                                {
                                    case eTerminalObjectiveType.UplinkSetup:
                                        comp.SetupAsWardenObjectiveTerminalUplink(0);
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Uplink!");
                                        break;
                                    case eTerminalObjectiveType.CorruptedUplinkSetup:
                                        comp.SetupAsWardenObjectiveCorruptedTerminalUplink(0);
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Corrupted Uplink!");
                                        break;
                                    case eTerminalObjectiveType.TerminalGatherSetup:
                                        comp.SetupAsWardenObjectiveGatherTerminal(0);
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for TerminalGather!");
                                        break;
                                    case eTerminalObjectiveType.BackdoorCommandSetup:
                                        comp.SetupAsWardenObjectiveSpecialCommand(0);
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Special Command!");
                                        break;
                                }
                            }
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HasTerminal == true)
                        {
                            // Each TerminalInfo produces one terminal prefab instance. The floor
                            // terminal is the default, and IsMiniTerminal swaps in the mini one.
                            foreach(TerminalPrefabInfo info in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].TerminalInfo)
                            {
                                string prefabToUse = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Floor.prefab";
                                GameObject spawnedTerminal = null;
                                if (info.IsMiniTerminal == true)
                                {
                                    prefabToUse = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Mini.prefab";
                                    PluginInfo.PluginSetup.logSource.LogDebug("Changing terminal prefab to Mini!");
                                }
                                // Instantiate with a parent and no pose uses the prefab's own
                                // position and rotation as local values under the ChildPath
                                // transform, so the terminal sits at that child's pose plus the
                                // prefab's stored offset.
                                spawnedTerminal = UnityEngine.Object.Instantiate(AssetAPI.GetLoadedAsset(prefabToUse).TryCast<GameObject>(), FinalObj.transform.FindChild(info.ChildPath));
                                LG_ComputerTerminal comp = spawnedTerminal.GetComponent<LG_ComputerTerminal>();

                                // The same order as the isTerminal path: Setup, then spawn node,
                                // zone registration, an optional password queue entry and an
                                // optional objective role. The values come from this TerminalInfo
                                // instead of the prefab entry.
                                comp.Setup(info.TerminalStartState);
                                comp.m_terminalItem.SpawnNode = area.m_courseNode;
                                zone.TerminalsSpawnedInZone.Add(comp);
                                if (info.lockTerminalAndGeneratePassword == true)
                                {
                                    ExtraSetting.Managers.SyncingManager.TerminalsNeedingPasswords.Add(new Managers.TerminalLatePaswords() { SelectionData = info.PasswordPlacements, Terminal = comp });
                                }

                                if (info.isWardenObjective == true)
                                {
                                    switch (info.TerminalObjectiveSetupType)
                                    {
                                        case eTerminalObjectiveType.UplinkSetup:
                                            comp.SetupAsWardenObjectiveTerminalUplink(0);
                                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Uplink!");
                                            break;
                                        case eTerminalObjectiveType.CorruptedUplinkSetup:
                                            comp.SetupAsWardenObjectiveCorruptedTerminalUplink(0);
                                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Corrupted Uplink!");
                                            break;
                                        case eTerminalObjectiveType.TerminalGatherSetup:
                                            comp.SetupAsWardenObjectiveGatherTerminal(0);
                                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for TerminalGather!");
                                            break;
                                        case eTerminalObjectiveType.BackdoorCommandSetup:
                                            comp.SetupAsWardenObjectiveSpecialCommand(0);
                                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up terminal for Special Command!");
                                            break;
                                    }
                                }
                            }
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HasFogSphere == true)
                        {
                            for(int fogSphereIndex = 0; fogSphereIndex < PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].FogSphereInfo.Count; fogSphereIndex++)
                            {
                                // Each FogSphereInfo entry adds its own CustomFogSphereHandler to
                                // the child at its ChildPath and hands it the whole entry through
                                // Setup. Two entries with the same ChildPath add two handlers to
                                // one object.
                                FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].FogSphereInfo[fogSphereIndex].ChildPath).gameObject.AddComponent<CustomFogSphereHandler>().Setup(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].FogSphereInfo[fogSphereIndex]);
                            }
                        }

                        // The activator type picks both an asset shard to load and the exact
                        // template name to search for. Any type not listed falls back to the same
                        // shard and name as HSUActivator.
                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].IsHSUActivator == true)
                        {
                            string activatorType = "";
                            switch (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.Type)
                            {
                                case ActivatorType.HSUActivator:
                                    // LoadShardAsync begins an asynchronous load, and the search
                                    // below runs right after the call returns without waiting. If
                                    // no loaded object has the chosen name, this entry gets no
                                    // activator.
                                    AssetShardManager.LoadShardAsync(AssetBundleName.Complex, AssetBundleShard.ShardRowsRight, null, LoadSceneMode.Additive);
                                    activatorType = "HSU_Activator_machine";
                                    break;
                                case ActivatorType.HSUExtractor:
                                    AssetShardManager.LoadShardAsync(AssetBundleName.Building, AssetBundleShard.BuildingExterior, null, LoadSceneMode.Additive);
                                    activatorType = "HSU_Extractor_machine";
                                    break;
                                case ActivatorType.DataExtractor:
                                    AssetShardManager.LoadShardAsync(AssetBundleName.Complex, AssetBundleShard.ShardRowsRight, null, LoadSceneMode.Additive);
                                    activatorType = "DataExtractorDevice";
                                    break;
                                case ActivatorType.DataExtractorDataSphere:
                                    AssetShardManager.LoadShardAsync(AssetBundleName.Complex, AssetBundleShard.ShardRowsRight, null, LoadSceneMode.Additive);
                                    activatorType = "DataExtractorDevice_DataSphere";
                                    break;
                                default:
                                    AssetShardManager.LoadShardAsync(AssetBundleName.Complex, AssetBundleShard.ShardRowsRight, null, LoadSceneMode.Additive);
                                    activatorType = "HSU_Activator_machine";
                                    break;
                            }
                            // FindObjectsOfTypeAll also returns inactive objects and assets that
                            // are not in a scene, which lets a template be found without a live
                            // instance. The loop has no break, so every object with a matching
                            // name is copied.
                            LG_HSUActivator_Core[] hsuPrefabs = UnityEngine.Object.FindObjectsOfTypeAll(Il2CppInterop.Runtime.Il2CppType.From(typeof(LG_HSUActivator_Core))).Select(x => x.Cast<LG_HSUActivator_Core>()).ToArray();
                            LG_HSUActivator_Core activator = null;
                            foreach (var obj in hsuPrefabs)
                            {
                                if (obj.name == activatorType)
                                {
                                    activator = UnityEngine.Object.Instantiate(obj);
                                    // The pose is copied from the ChildAlign transform, and then
                                    // the activator is parented to it. Reparenting keeps the world
                                    // pose, so the activator sits exactly on that child, and its
                                    // localScale is recomputed against the child's world scale.
                                    activator.gameObject.transform.position = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.ChildAlign).position;
                                    activator.gameObject.transform.eulerAngles = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.ChildAlign).eulerAngles;
                                    activator.gameObject.transform.localScale = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.ChildAlign).localScale;
                                    activator.gameObject.transform.parent = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.ChildAlign).transform;
                                    // SpawnNode is set before SetupAsWardenObjective, and the
                                    // terminal item's node after it. DummyScript is added last.
                                    // The sample-objective prefix skips this object anyway,
                                    // because it has no LG_HSU.
                                    activator.SpawnNode = area.m_courseNode;
                                    activator.SetupAsWardenObjective();
                                    activator.name = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUActivatorInfo.Name;
                                    activator.m_terminalItem.SpawnNode = area.m_courseNode;
                                    // The sound player is created with no position argument,
                                    // unlike the reactor's, which is placed at its terminal align.
                                    activator.m_sound = new CellSoundPlayer();
                                    activator.gameObject.AddComponent<DummyScript>();
                                    PluginInfo.PluginSetup.logSource.LogDebug("Setting up custom HSU activator");
                                }
                            }
                        }

                        if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].IsHSU == true)
                        {
                            LG_HSU hsuTemplate = null;

                            foreach(UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(Il2CppInterop.Runtime.Il2CppType.Of<LG_HSU>()))
                            {
                                // The template is the first LG_HSU named exactly Hydrostasis_unit
                                // among all loaded objects, including inactive and asset ones. The
                                // break keeps that first match.
                                if(obj.name == "Hydrostasis_unit")
                                {
                                    hsuTemplate = obj.TryCast<LG_HSU>();
                                    break;
                                }
                            }
                            var hsu = UnityEngine.Object.Instantiate(hsuTemplate);
                            // The HSU is posed at the HSUInfo.ChildAlign child and then parented
                            // to it, in the same way as the activator.
                            hsu.gameObject.transform.position = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUInfo.ChildAlign).position;
                            hsu.gameObject.transform.eulerAngles = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUInfo.ChildAlign).eulerAngles;
                            hsu.gameObject.transform.localScale = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUInfo.ChildAlign).localScale;
                            hsu.gameObject.transform.parent = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUInfo.ChildAlign).transform;
                            hsu.name = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HSUInfo.Name;


                            // A fresh LG_GenericTerminalItem is created and attached as
                            // m_terminalItemComp before Setup, and SetupAsDNASampleObjective
                            // follows Setup. Its SpawnNode ties the terminal item to this area.
                            var hsuTerminal = hsu.gameObject.AddComponent<LG_GenericTerminalItem>();
                            hsuTerminal.SpawnNode = area.m_courseNode;
                            hsu.m_terminalItemComp = hsuTerminal;
                            hsu.Setup();
                            hsu.SetupAsDNASampleObjective();
                            // The chained puzzle is the one the active warden objective lists for
                            // the layer of this HSU's SpawnNode. It is created at the HSU's
                            // position and parented to its transform.
                            hsu.m_puzzle = ChainedPuzzleManager.CreatePuzzleInstance(WardenObjectiveManager.Current.m_activeWardenObjectives[hsu.SpawnNode.LayerType].ChainedPuzzleToActive, area, hsu.transform.position, hsu.transform);
                            // Solving the puzzle only sets ObjectiveItemSolved to true. hsu is
                            // declared inside the loop body, so each lambda captures its own unit
                            // rather than the last one spawned.
                            hsu.m_puzzle.OnPuzzleSolved += new Action(() => hsu.ObjectiveItemSolved = true);
                            // This marker is what the WO_HSUFindTakeSample prefix looks for. Since
                            // this object has an LG_HSU, that prefix makes it the objective's
                            // unit.
                            hsu.gameObject.AddComponent<DummyScript>();

                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up HSU");
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HasGenerators == true)
                        {
                            LG_PowerGenerator_Core prefab = null;

                            foreach(UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(Il2CppInterop.Runtime.Il2CppType.Of<LG_PowerGenerator_Core>()))
                            {
                                // The generator template is the first LG_PowerGenerator_Core named
                                // exactly Generator_Slot_a, found once and then reused for every
                                // GenInfo entry.
                                if(obj.name == "Generator_Slot_a")
                                {
                                    prefab = obj.TryCast<LG_PowerGenerator_Core>();
                                    break;
                                }
                            }

                            foreach(GeneratorInfo genInfo in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].GenInfo)
                            {
                                // Each GenInfo entry gets one generator, posed at its ChildAlign
                                // child and then parented to it, so it keeps that child's world
                                // pose.
                                var spawnGenerator = UnityEngine.Object.Instantiate(prefab);
                                spawnGenerator.gameObject.transform.position = FinalObj.transform.FindChild(genInfo.ChildAlign).position;
                                spawnGenerator.gameObject.transform.eulerAngles = FinalObj.transform.FindChild(genInfo.ChildAlign).eulerAngles;
                                spawnGenerator.gameObject.transform.localScale = FinalObj.transform.FindChild(genInfo.ChildAlign).localScale;
                                spawnGenerator.gameObject.transform.parent = FinalObj.transform.FindChild(genInfo.ChildAlign).transform;
                                spawnGenerator.name = genInfo.Name;
                                spawnGenerator.SpawnNode = area.m_courseNode;

                                // As with the HSU, a new terminal item is attached and given the
                                // area's node before Setup runs.
                                var spawnTerminal = spawnGenerator.gameObject.AddComponent<LG_GenericTerminalItem>();
                                spawnTerminal.SpawnNode = area.m_courseNode;
                                spawnGenerator.m_terminalItemComp = spawnTerminal;
                                spawnGenerator.Setup();

                                // SetupType picks the objective role after Setup. Any other value
                                // leaves the generator set up with no role, and an error is
                                // logged.
                                switch(genInfo.SetupType)
                                {
                                    case GeneratorSetupType.DistributePowercell:
                                        spawnGenerator.SetupAsPowerCellDistributionObjective();
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up as cell distribution objective");
                                        break;
                                    case GeneratorSetupType.GeneratorClusterGenerator:
                                        spawnGenerator.SetupAsCentralGeneratorClusterObjective();
                                        PluginInfo.PluginSetup.logSource.LogDebug("Setting up generator as central generator cluster objective");
                                        break;
                                    default:
                                        PluginInfo.PluginSetup.logSource.LogError("There is no valid type for setup chosen!");
                                        break;    
                                }
                            }
                        }
                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].IsGeneratorCluster == true)
                        {
                            var genCluster = FinalObj.gameObject.AddComponent<LG_PowerGeneratorCluster>();
                            // m_generatorAligns is sized by AmountOfGeneratorsToSpawn and filled
                            // from GeneratorPaths by index, so GeneratorPaths must hold at least
                            // that many entries. For example, an amount of 3 reads
                            // GeneratorPaths[0] to [2] and ignores any extra paths.
                            genCluster.m_generatorAligns = new Il2CppReferenceArray<Transform>(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].GeneratorClusterInfo.AmountOfGeneratorsToSpawn);
                            for(int iter = 0; iter < genCluster.m_generatorAligns.Length; iter++)
                            {
                                genCluster.m_generatorAligns[iter] = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].GeneratorClusterInfo.GeneratorPaths[iter]);
                            }
                            foreach(UnityEngine.Object obj in Resources.FindObjectsOfTypeAll(Il2CppInterop.Runtime.Il2CppType.Of<LG_PowerGenerator_Core>()))
                            {
                                if(obj.name == "Generator_Slot_a")
                                {
                                    // The cluster stores the template's GameObject rather than a
                                    // copy. Only the first match is kept.
                                    genCluster.m_generatorPrefab = obj.TryCast<LG_PowerGenerator_Core>().gameObject;
                                    break;
                                }
                            }
                            genCluster.PublicName = PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].GeneratorClusterInfo.GenClusterName;
                            genCluster.SpawnNode = area.m_courseNode;
                            genCluster.m_chainedPuzzleAlignMidObjective = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].GeneratorClusterInfo.BioScanAlignChild);

                            // The terminal item goes on FinalObj itself and shares the cluster's
                            // SpawnNode. Setup(0) runs last, once the aligns, template, name,
                            // node, scan align and terminal item are all assigned.
                            var terminal = FinalObj.AddComponent<LG_GenericTerminalItem>();
                            terminal.SpawnNode = genCluster.SpawnNode;
                            genCluster.m_terminalItemComp = terminal;
                            genCluster.Setup(0);
                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up custom powergenerator cluster!");
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].IsReactor == true)
                        {
                            // The reactor component and its terminal item are both added to the
                            // root object, not to a child, so each root can hold only one reactor
                            // setup per entry.
                            var reactor = FinalObj.gameObject.AddComponent<LG_WardenObjective_Reactor>();
                            var reactorTerminal = FinalObj.gameObject.AddComponent<LG_GenericTerminalItem>();
                            reactorTerminal.SpawnNode = area.m_courseNode;

                            reactor.m_terminalItemComp = reactorTerminal;
                            reactor.m_reactorArea = area;
                            string prefabToUse = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Floor.prefab";
                            if (PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ReactorInfo.isMiniTerminal == true)
                            {
                                prefabToUse = "Assets/AssetPrefabs/Complex/Generic/FunctionMarkers/Terminal_Mini.prefab";
                            }
                            // Only the terminal prefab and its align are stored on the reactor. No
                            // terminal is instantiated in this method.
                            reactor.m_terminalPrefab = AssetAPI.GetLoadedAsset(prefabToUse).TryCast<GameObject>();
                            reactor.m_terminalAlign = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ReactorInfo.TerminalAlignChildPath);
                            reactor.m_chainedPuzzleAlign = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ReactorInfo.SequenceStartAlignChildPath);
                            reactor.m_chainedPuzzleAlignMidObjective = FinalObj.transform.FindChild(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].ReactorInfo.MidScanAlignChildPath);
                            // The sound player is placed at the terminal align's world position,
                            // so TerminalAlignChildPath has to resolve before this point.
                            reactor.m_sound = new CellSoundPlayer(reactor.m_terminalAlign.position);
                            

                            // OnLateBuildJob is called directly, and only after every align,
                            // prefab, area, terminal item and sound field above has been assigned.
                            reactor.OnLateBuildJob();
                            PluginInfo.PluginSetup.logSource.LogDebug("Setting up custom reactor!");
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HasFX_Lights == true)
                        {
                            foreach(FX_LightsConfigs fx_light in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].FX_LightInfo)
                            {
                                FX_EffectSystem.FX_PointLight light;
                                // TryAllocateFXLight can fail, and an entry that gets no light is
                                // skipped without a log line. The fields are written first, then
                                // UpdateData and UpdateTransform apply them. The light is
                                // reparented only afterwards, and m_position holds the child's
                                // world position at this moment.
                                if(FX_Manager.TryAllocateFXLight(out light, false))
                                {
                                    light.SetColor(fx_light.LightColor);
                                    light.SetRange(fx_light.Range);
                                    light.m_intensity = fx_light.Intensity;
                                    light.m_position = FinalObj.transform.FindChild(fx_light.ChildPath).position;
                                    light.m_isOn = true;
                                    light.UpdateData();
                                    light.UpdateTransform();
                                    light.transform.parent = FinalObj.transform.FindChild(fx_light.ChildPath).transform;
                                    PluginInfo.PluginSetup.logSource.LogDebug("Setting up FX_Light");
                                }
                            }
                        }

                        if(PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].HasLGLights == true)
                        {
                            foreach(LightPrefabInfo lightInfo in PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].LightInfo)
                            {
                                // A new LG_SpotLightAmbient is added to the child at
                                // SpotLightAmbientPath. m_spotLight takes the Light component on
                                // that same child, and the category is set before the color and
                                // intensity changes.
                                LG_SpotLightAmbient ambientLight = FinalObj.transform.FindChild(lightInfo.SpotLightAmbientPath).gameObject.AddComponent<LG_SpotLightAmbient>();
                                ambientLight.m_ambientScale = lightInfo.AmbientPointScale;
                                ambientLight.m_spotLight = ambientLight.GetComponent<Light>();
                                ambientLight.m_category = lightInfo.LightCategory;
                                ambientLight.ChangeColor(lightInfo.LightColor);
                                ambientLight.ChangeIntensity(lightInfo.Intensity);
                                if(lightInfo.UseLightMesh == true)
                                {
                                    // The emitter always uses exactly two meshes: the MeshRenderer
                                    // on the LightEmitterPath child and the one on the
                                    // SecondLightEmitterPath child.
                                    LG_LightEmitterMesh meshemitter = FinalObj.gameObject.transform.FindChild(lightInfo.LightEmitterPath).gameObject.AddComponent<LG_LightEmitterMesh>();
                                    meshemitter.m_categoryWhenStandalone = lightInfo.LightCategory;
                                    meshemitter.m_colorCurrent = lightInfo.LightMeshColorCurrent;
                                    meshemitter.m_colorDisabled = lightInfo.LightMeshColorDisabled;
                                    meshemitter.m_emitterMeshes = new Il2CppReferenceArray<MeshRenderer>(2);
                                    meshemitter.m_emitterMeshes[0] = meshemitter.GetComponent<MeshRenderer>();
                                    meshemitter.m_emitterMeshes[1] = FinalObj.transform.FindChild(lightInfo.SecondLightEmitterPath).gameObject.GetComponent<MeshRenderer>();
                                    meshemitter.m_isEnabled = true;
                                }
                                PluginInfo.PluginSetup.logSource.LogDebug("Setting up AmbientLight");
                            }
                        }
                        PluginInfo.PluginSetup.logSource.LogDebug("Spawning Prefab: " + PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].prefabName + " With From: " + PluginInfo.CustomPrefabsConfigSetup.CustomPrefabInfo[0].InLevelGeneration[Builder_Build_Postfix.CustomPrefabStaticIndex].AllPrefabs[a].PrefabPathOrNameToFind);
                    }

                    // Cleared after every entry has been processed, so each configured prefab is
                    // spawned once per pass. Later Build calls return at the IsFirstTime check.
                    IsFirstTime = false;
                }
            }
        }
    }
}
