/*
 * Per-level overrides for chained puzzle scans. Each entry names a chained puzzle ID and can
 * replace its scan positions, change its move speed or change its number of positions, each
 * controlled by its own flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class CustomScanPositionsMainConfig
    {
        public CustomScanPositionsMainConfig()
        {
            LevelID = 0;
            internalName = "Test";
            internalEnabled = false;
            ScansInformation = new List<CustomScanPositionsSecondaryConfig>();
            ScansInformation.Add(new CustomScanPositionsSecondaryConfig());
        }
        public uint LevelID { get; set; }
        public string internalName { get; set; }
        public bool internalEnabled { get; set; }
        public List<CustomScanPositionsSecondaryConfig> ScansInformation = new List<CustomScanPositionsSecondaryConfig>();
    }

    public class CustomScanPositionsSecondaryConfig
    {
        public CustomScanPositionsSecondaryConfig()
        {
            ChainedPuzzleID = 0;
            OverrideScanPositions = false;
            OnlyMoveWhenScanning = false;
            ChangeMoveSpeed = false;
            // The initializers and the constructor agree on 3 for ScanMoveSpeed and 23 for
            // NewAmountOfPositions, so these defaults hold regardless of which runs last.
            ScanMoveSpeed = 3f;
            ChangeAmountOfPositions = false;
            NewAmountOfPositions = 23;
            ScanPositionsUpdated = new List<Vector3>();
            // ScanPositionsUpdated starts with one point at the origin, so its Count is 1 on a new
            // instance.
            ScanPositionsUpdated.Add(new Vector3(0, 0, 0));
        }
        public uint ChainedPuzzleID { get; set; }
        public bool OverrideScanPositions { get; set; }
        public bool OnlyMoveWhenScanning { get; set; }
        public bool ChangeMoveSpeed { get; set; }
        public float ScanMoveSpeed { get; set; } = 3f;
        public bool ChangeAmountOfPositions { get; set; }
        public int NewAmountOfPositions { get; set; } = 23;
        public List<Vector3> ScanPositionsUpdated = new List<Vector3>();
    }
}
