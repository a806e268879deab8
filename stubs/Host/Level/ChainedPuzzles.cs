// Stand-in for the host: the game's chained puzzles (ChainedPuzzles): bioscan instances created by
// the manager, their interactions and solved callback, and the scanner pieces the plugins touch.
using System.Runtime.CompilerServices;
using GameData;
using LevelGeneration;
using UnityEngine;

namespace ChainedPuzzles
{
    public enum eChainedPuzzleInteraction { Activate, Solve, Deactivate }

    public interface iChainedPuzzleMovable
    {
        List<Vector3> ScanPositions { get; }
    }

    /// <summary>A chained puzzle: activated by an interaction, solved by the Solve one.</summary>
    public class ChainedPuzzleInstance : MonoBehaviour
    {
        public ChainedPuzzleDataBlock Data;

        public GameObject m_parent;

        public LG_Area m_sourceArea;

        public bool IsActive;

        public bool IsSolved;

        public Action OnPuzzleSolved;

        public Action<float> Master_OnPlayerScanChangedCallback;

        public void AttemptInteract(eChainedPuzzleInteraction interaction)
        {
            switch (interaction)
            {
                case eChainedPuzzleInteraction.Activate:
                    IsActive = true;
                    break;
                case eChainedPuzzleInteraction.Solve:
                    IsActive = false;
                    IsSolved = true;
                    GetComponent<CP_PlayerScanner>()?.StopScan();
                    OnPuzzleSolved?.Invoke();
                    break;
                case eChainedPuzzleInteraction.Deactivate:
                    IsActive = false;
                    break;
            }
            // Only the puzzle's own flags change here, and OnPuzzleSolved is called at once on
            // Solve; no scan cores are built from the data block, so nothing is scanned.
            Console.WriteLine($"chained puzzle {Data?.persistentID}: {interaction}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupMovement(GameObject gameObject, LG_Area sourceArea) { }
    }

    public class ChainedPuzzleManager : MonoBehaviour
    {
        /// <summary>Every puzzle instance created, in order.</summary>
        public static readonly List<ChainedPuzzleInstance> Instances = new();

        public static ChainedPuzzleInstance CreatePuzzleInstance(uint persistentID, LG_Area sourceArea, Vector3 pos, Transform parent) =>
            CreatePuzzleInstance(ChainedPuzzleDataBlock.GetBlock(persistentID), sourceArea, pos, parent);

        public static ChainedPuzzleInstance CreatePuzzleInstance(ChainedPuzzleDataBlock data, LG_Area sourceArea, Vector3 pos, Transform parent)
        {
            var gameObject = new GameObject("ChainedPuzzleInstance");
            gameObject.transform.SetParent(parent);
            gameObject.transform.position = pos;
            var instance = gameObject.AddComponent<ChainedPuzzleInstance>();
            instance.Data = data;
            instance.m_parent = gameObject;
            instance.m_sourceArea = sourceArea;
            var scanner = gameObject.AddComponent<CP_PlayerScanner>();
            if (data?.ScanSpeeds != null)
                scanner.m_scanSpeeds = data.ScanSpeeds;
            Instances.Add(instance);
            return instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnAssetsLoaded() { }
    }

    public class CP_BasicMovable : MonoBehaviour, iChainedPuzzleMovable
    {
        public List<Vector3> ScanPositions { get; } = new();

        public int m_amountOfPositions;

        public float m_movementSpeed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMovementRoutine() { }
    }

    public class CP_PlayerScanner : MonoBehaviour
    {
        public float[] m_scanSpeeds = new float[4];

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopScan() { }
    }

    public class CP_Bioscan_Graphics : MonoBehaviour
    {
        public TMPro.TextMeshPro m_txtScannerInformation;
    }

    public class CP_Bioscan_Core : MonoBehaviour
    {
        public CP_Bioscan_Graphics m_graphicsComp;

        public Component m_splineComp;
    }
}
