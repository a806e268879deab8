// Stand-in for the host: the game's Enemies namespace (enemy agents, their AI, locomotion states
// and pouncer data) that the plugins use or patch.
using System.Runtime.CompilerServices;
using Agents;
using GameData;
using UnityEngine;

namespace Enemies
{
    public class EnemyAgent : Agent
    {
        public EnemyDataBlock EnemyData;

        public EnemyLocomotion Locomotion;

        public EnemyAI AI;

        public bool IsTagged;

        public Vector3 TargetLookDir;

        public Il2CppSystem.Action OnDeadCallback;

        public EnemyReplicator m_replicator;

        public Dam_EnemyDamageBase Damage;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup() { }
    }

    public class EnemyReplicator
    {
        public EnemyAgent m_agent;

        public bool Despawned;

        public void Despawn()
        {
            Despawned = true;
            m_agent.gameObject.SetActive(false);
            Console.WriteLine($"enemy {m_agent.name} despawned");
        }
    }

    public enum ES_StateEnum
    {
        None,
        Hibernate,
        Scout,
        PathMove,
        Dead,
    }

    public class ES_HibernateWakeUp
    {
        public EnemyLocomotion m_locomotion;

        public void ActivateState(Vector3 dir, float delay, float allowedToMoveDelay, bool isGlobalWakeUp)
        {
            m_locomotion.CurrentStateEnum = ES_StateEnum.PathMove;
            Console.WriteLine($"enemy {m_locomotion.name} wakes up");
        }
    }

    public class ES_Hibernate
    {
        public float LastHeartbeat;

        public void Heartbeat(float heartbeat, Vector3 position) => LastHeartbeat = heartbeat;
    }

    public class EnemyLocomotion : MonoBehaviour
    {
        public ES_StateEnum CurrentStateEnum;

        public ES_HibernateWakeUp HibernateWakeup;

        public ES_Hibernate Hibernate;
    }

    public class EnemyBehaviour : MonoBehaviour { }

    public class EnemyAI : MonoBehaviour
    {
        public EnemyAgent m_enemyAgent;

        public EnemyLocomotion m_locomotion;

        public EnemyBehaviour m_behaviour;
    }

    public class ES_Dead
    {
        public EnemyAgent m_enemyAgent;

        public EnemyLocomotion m_locomotion;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CommonEnter() => m_locomotion.CurrentStateEnum = ES_StateEnum.Dead;
    }

    public class EnemyRagdollBodyController : MonoBehaviour
    {
        public EnemyAgent m_owner;
    }

    public class PouncerBehaviour : MonoBehaviour
    {
        public PouncerDataContainer m_data;
    }

    public class PouncerDataContainer : ScriptableObject
    {
        public static class Blocks
        {
            public struct MovementModificationData
            {
                public float SpeedModifier;
                public float AccelerationModifier;
            }

            public struct PathingData
            {
                public bool RecursiveReachableNodeSearch;
                public float DstChangeRate;
                public float TryToKeepDistance;
                public MovementModificationData MovementModifier;
            }

            public struct HeldStateData
            {
                public bool ValidatePlayerDimension;
                public PathingData PathingData;
                public float AfterHeldRunAwayDuration;
                public float DamageOnStartHolding;
                public float DamageToPlayerPerSecond;
                public float HeldStartAnimationDuration;
                public float MaxHeldDuration;
                public float SpitOutStateDuration;
            }

            public struct DamageShapeData
            {
                public float Radius;
                public float Angle;
            }

            public struct PouncerSoundData
            {
                public uint AttackCharge;
                public uint AttackHit;
                public uint AttackMiss;
                public uint DashStart;
                public uint HeldIdle;
                public uint HeldSpitOut;
                public uint IdleGrowl;
                public uint TentacleLoop;
            }
        }

        public Vector2 m_DashCooldown;
        public float DashMaxTime;
        public float ChargeDuration;
        public float ConsumeDuration;
        public float DashEndPhaseDistance;
        public float DashEndAnimationLength;
        public float ChargeStaggerDamageThreshold;
        public float DashStaggerDamageThreshold;
        public float StaggerDuration;
        public float FaceToTargetDuringProwlingDistance;
        public bool StaggerLeadsToAfterHeld;
        public bool EnableOffMeshLinkDash;
        public bool LOSRequiredForDash;
        public bool DashStaggerUsesHeavyHitreaction;
        public bool Enable1PConsumeVFX;
        public bool Enable3PConsumeVFX;
        public Blocks.DamageShapeData DamageShapeData;
        public Blocks.PouncerSoundData PouncerSoundData;
        public Blocks.MovementModificationData DashMovementModifier;
        public Blocks.PathingData CombatStatePathingData;
        public Blocks.HeldStateData HeldStateData;
    }
}
