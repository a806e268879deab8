// Stand-in for the host: the game's AI graph (AIGraph): the course nodes of a level's areas, with
// the zone, area and dimension they lie in, and the portals between them.
using Enemies;
using LevelGeneration;
using UnityEngine;

namespace AIGraph
{
    public class AIG_CourseNode
    {
        public GameObject gameObject;

        public LG_Zone m_zone;

        public LG_Area m_area;

        public Dimension m_dimension;

        public LG_LayerType LayerType => m_zone.Layer.m_type;

        public AIG_PlayerCoverageData m_playerCoverage = new();

        public readonly List<EnemyAgent> m_enemiesInNode = new();

        public readonly List<LG_Light> m_lightsInNode = new();
    }

    /// <summary>How far, in nodes, a course node is from the nearest player.</summary>
    public class AIG_PlayerCoverageData
    {
        public int m_nodeDistanceToPlayerUnblocked;

        public int GetNodeDistanceToPlayer_Unblocked() => m_nodeDistanceToPlayerUnblocked;
    }

    public class AIG_CoursePortal
    {
        public AIG_CourseNode m_nodeA;

        public AIG_CourseNode m_nodeB;
    }
}
