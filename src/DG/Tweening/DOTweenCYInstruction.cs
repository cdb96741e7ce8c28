using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Coroutine yield helpers for DOTween. Every keepWaiting below also stops waiting once the
    /// tween is no longer active, so a killed tween never leaves a coroutine waiting.
    /// </summary>
    public static class DOTweenCYInstruction // CY = CustomYield
    {
        /// <summary>Waits until the tween is killed or complete
        /// (including eventual loops and delays, but not autoKill, for which use SwitchTween or maybe just have another Kill inside onComplete)</summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForCompletion (Tween tween) { t = tween; }
            public override bool keepWaiting { get { return t.active && !t.IsComplete(); } }
        }
        /// <summary>Waits until the tween is killed or rewinded
        /// (meaning until a Rewind() or reverse tween finishes and gets rewinded by DOTween,
        /// also if used on non-started non-reversed tweens)</summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForRewind (Tween tween) { t = tween; }
            /// <summary>
            /// Keeps waiting until the tween has played once and then sits at position 0 with no
            /// completed loops. For example, position 0.3 after one loop gives 0.6, so it is still
            /// waiting.
            /// </summary>
            public override bool keepWaiting { get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); } }
        }
        /// <summary>Waits until the tween is killed</summary>
        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForKill (Tween tween) { t = tween; }
            public override bool keepWaiting { get { return t.active; } }
        }
        /// <summary>Waits until the tween is killed or has gone through the given amount of loops
        /// (meaning x loops from the point where this yield has been issued)</summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;
            public WaitForElapsedLoops (Tween tween, int elapsedLoops) {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
            /// <summary>
            /// Compares the tween's own completed-loop count with the target, so a target of 0 or
            /// less ends the wait at the first check.
            /// </summary>
            public override bool keepWaiting { get { return t.active && t.CompletedLoops() < elapsedLoops; } }
        }
        /// <summary>Waits until the tween is killed or has reached the given position (loops included,
        /// delays excluded - meaning that loops will be counted, but delays will be skipped)</summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;
            public WaitForPosition (Tween tween, float position) {
                t = tween;
                this.position = position;
            }
            /// <summary>
            /// Position within the current loop is scaled by completed loops plus one. Position 0.5
            /// with one loop done gives 1.0, which is then compared against the target.
            /// </summary>
            public override bool keepWaiting { get { return t.active && t.position * (t.CompletedLoops() + 1) < position; } }
        }
        /// <summary>Waits until the tween is killed or starts (meaning when it comes out of any eventual delay),
        /// then resumes</summary>
        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForStart (Tween tween) { t = tween; }
            /// <summary>
            /// playedOnce turns true once the tween comes out of its delay.
            /// </summary>
            public override bool keepWaiting { get { return t.active && !t.playedOnce; } }
        }
    }
}
