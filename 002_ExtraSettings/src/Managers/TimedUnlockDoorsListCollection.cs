/*
 * Plain data for a timed door: the terminal and security door involved, a float timer, a list of
 * enemy wave entries and an open flag.
 */
using ExtraSettings.ConfigFiles;
using LevelGeneration;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace ExtraSettings.Managers
{
    public class TimedUnlockDoorsListCollection
    {
        public LG_ComputerTerminal TimedUnlockDoorTerminal { get; set; }
        public LG_SecurityDoor TimedSecurityDoor { get; set; }
        public float TimedDoorTimer { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a list.
        /// </summary>
        public List<EnemyWaveInfo> TimedDoorWaveInfo { get; set; }
        public Boolean TimedDoorOpen { get; set; }
    }
}
