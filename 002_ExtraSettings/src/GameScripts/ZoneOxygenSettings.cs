/*
 * Attaches an OxygenConfigSecondary to a GameObject. Setup only stores it in m_ZoneInfo and does
 * nothing else.
 */
using ExtraSettings.ConfigFiles;
using ExtraSettings.Managers;
using ExtraSettings.Patches;
using ExtraSettings.PluginInfo;
using ExtraSettings.StructFiles;
using LevelGeneration;
using SNetwork;
using UnityEngine;

namespace ExtraSettings.GameScripts
{
    public class ZoneOxygenSettings : MonoBehaviour
    {
        /// <summary>
        /// Holds whatever Setup was last given.
        /// </summary>
        public OxygenConfigSecondary m_ZoneInfo;

        public void Setup(OxygenConfigSecondary Data)
        {
            m_ZoneInfo = Data;
        }
    } // End of Class
} // End of NameSpace
