/*
 * Settings for prefabs handled on game start, plus reactor alignment data.
 * CustomPrefabOnGameStartConfig names a prefab path and name, a layer number, geomorph flags,
 * areas and shader options; CustomPrefabReactorInfo holds a mini-terminal flag and three child
 * paths for terminal, sequence start and mid-scan alignment.
 */
using LevelGeneration;
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomPrefabOnGameStartConfig
    {
        public CustomPrefabOnGameStartConfig()
        {
            PrefabPath = "";
            prefabName = "";
            // LayerType is a plain int here, not an enum.
            LayerType = 0;
            isGeomorph = false;
            AddGeomorphComponent = false;
            Areas = new List<AreaInfo>();
            AutomateShaders = false;
            UseShaderResolveScriptOnGameObject = false;
            NamesToExludeFromAutomation = new List<string>();
            // The exclusion list starts with one empty-string entry rather than no entries, so its
            // Count is 1 on a new instance.
            NamesToExludeFromAutomation.Add("");
            ShaderInfo = new List<PrefabShaderInfo>();
            // ShaderInfo gets one default PrefabShaderInfo, while Areas stays empty.
            ShaderInfo.Add(new PrefabShaderInfo());
        }

        public string PrefabPath { get; set; }
        public string prefabName { get; set; }
        public int LayerType { get; set; }
        public bool isGeomorph { get; set; }
        public bool AddGeomorphComponent { get; set; }
        public List<AreaInfo> Areas = new List<AreaInfo>();
        public bool AutomateShaders { get; set; } 
        public bool UseShaderResolveScriptOnGameObject { get; set; } 
        public List<string> NamesToExludeFromAutomation = new List<string>();
        public List<PrefabShaderInfo> ShaderInfo = new List<PrefabShaderInfo>();
    }

    public class CustomPrefabReactorInfo
    {
        public CustomPrefabReactorInfo()
        {
            // All four values start as false or empty strings.
            isMiniTerminal = false;
            TerminalAlignChildPath = "";
            SequenceStartAlignChildPath = "";
            MidScanAlignChildPath = "";
        }

        public bool isMiniTerminal { get; set; }
        public string TerminalAlignChildPath { get; set; }
        public string SequenceStartAlignChildPath { get; set; }
        public string MidScanAlignChildPath { get; set; }
    }
}
