/*
 * Applies scan-movement config to a chained puzzle's CP_BasicMovable. Setup changes the position
 * count once. Update writes the movement speed on every frame, so the configured speed replaces
 * any other value set in between.
 */
using ChainedPuzzles;
using ExtraSettings.ConfigFiles;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class CP_BasicMovableSpeedController : MonoBehaviour
{
    public CP_BasicMovable ChainedPuzzleMovable;
    public ChainedPuzzleInstance ChainedPuzzleInstance;
    public CustomScanPositionsSecondaryConfig ConfigData;
    public void Setup(ChainedPuzzleInstance TargetedChainedPuzzle, CustomScanPositionsSecondaryConfig ConnectedData)
    {
        ChainedPuzzleInstance = TargetedChainedPuzzle;
        ConfigData = ConnectedData;
        // The CP_BasicMovable comes from the children of the puzzle's m_parent. Setup must run
        // before Update.
        ChainedPuzzleMovable = ChainedPuzzleInstance.m_parent.GetComponentInChildren<CP_BasicMovable>();
        if (ConnectedData.ChangeAmountOfPositions)
        {
            ChainedPuzzleMovable.m_amountOfPositions = ConnectedData.NewAmountOfPositions;
        }
    }
    public void Update()
    {
        if (ConfigData.ChangeMoveSpeed)
        {
            ChainedPuzzleMovable.m_movementSpeed = ConfigData.ScanMoveSpeed;
        }
    }
}
