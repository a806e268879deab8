// Stand-in for the host: the game's Agents namespace (the base of players and enemies).
using UnityEngine;

namespace Agents
{
    public enum AgentType
    {
        Normal,
        Enemy,
    }

    public class Agent : MonoBehaviour
    {
        public AgentType Type;

        public bool IsLocallyOwned;

        public AIGraph.AIG_CourseNode CourseNode { get; set; }

        public Vector3 Position => transform.position;

        public AIGraph.AIG_CourseNode GetCourseNode() => CourseNode;
    }
}
