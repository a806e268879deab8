using System;

namespace ExtraSettings.GameScripts
{
    /// <summary>
    /// Puzzle wiring half of the reactor backdoor terminal.
    /// </summary>
    public partial class TerminalDummyBackDoorScript
    {
        /// <summary>
        /// With a mid-objective scan, solving the first scan starts it and solving that one sends
        /// the backdoor command; without one, the first scan sends it.
        /// </summary>
        private void ConfigureChainedPuzzles()
        {
            if (ChainedPuzzleMidObjective != null)
            {
                ChainedPuzzleToActive.OnPuzzleSolved += (Action)FinishActivateChainedPuzzle;
                ChainedPuzzleMidObjective.OnPuzzleSolved += (Action)SolveCritical;
            }
            else
            {
                ChainedPuzzleToActive.OnPuzzleSolved += (Action)Solve;
            }
        }
    }
}
