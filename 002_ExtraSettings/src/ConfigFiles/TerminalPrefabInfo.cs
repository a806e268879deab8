/*
 * Describes a terminal prefab: a mini terminal switch, a child path, objective settings, and a
 * switch for locking the terminal behind a generated password. It also holds the placements for
 * that password and a start state. The constructor gives ChildPath an empty string and sets the
 * objective type to UplinkSetup. It builds PasswordPlacements with one default entry and creates a
 * new TerminalStartStateData, so neither is null on a new instance.
 */
using GameData;
using System.Collections.Generic;

namespace ExtraSettings.ConfigFiles
{
    public class TerminalPrefabInfo
    {
        //Terminal Holo Info Fields
        public bool IsMiniTerminal { get; set; }
        public string ChildPath { get; set; }

        public bool isWardenObjective { get; set; }

        public eTerminalObjectiveType TerminalObjectiveSetupType { get; set; }
        public bool lockTerminalAndGeneratePassword { get; set; }
        public List<MakeShiftTerminalZoneSelectionData> PasswordPlacements { get; set; }
        public GameData.TerminalStartStateData TerminalStartState { get; set; }

        public TerminalPrefabInfo()
        {
            IsMiniTerminal = false;
            ChildPath = "";
            isWardenObjective = false;
            TerminalObjectiveSetupType = eTerminalObjectiveType.UplinkSetup;
            lockTerminalAndGeneratePassword = false;
            PasswordPlacements = new List<MakeShiftTerminalZoneSelectionData>();
            PasswordPlacements.Add(new MakeShiftTerminalZoneSelectionData());
            TerminalStartState = new GameData.TerminalStartStateData();
        }
    
    }
}
