/*
 * Checks time-driven effects by advancing frames with Play("wait ...") and reading state in
 * between. A UIGame floating text must rise and then reset. Each DOTweenCYInstruction wait must
 * stop waiting at its own event. That event is the start, a position, completion, elapsed loops, a
 * rewind or a kill.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UIGame's floating texts and the waits of DOTweenCYInstruction, as frames pass.
/// </summary>
public class TweenTests : GameTest
{
    [Fact]
    public void FloatingTextRisesThenClearsBackAtItsStart()
    {
        StartAlone();
        // HudText("Text") is the floating text that UIGameShowText drives.
        Text text = HudText("Text");
        Vector3 start = text.transform.localPosition;

        EventCenter.Broadcast(MyEventType.UIGameShowText, "2.50%", Color.black);
        Play("wait 0.5");

        Assert.Equal("2.50%", text.text);
        // Halfway through, the text has risen more than 50 units above where it began.
        Assert.True(text.transform.localPosition.y > start.y + 50);

        Play("wait 0.4");

        // After 0.9 seconds the text is emptied and put back exactly where it started.
        Assert.Equal("", text.text);
        Assert.Equal(start, text.transform.localPosition);
    }

    [Fact]
    public void WaitsStopAsTheTweenStartsPassesAPositionCompletesOrIsKilled()
    {
        // One tween moving 10 units in 1 second feeds all five waits, so each stops at its own
        // point on the same timeline.
        Tweener tween = new GameObject("Moved").transform.DOLocalMove(new Vector3(0, 10, 0), 1);
        var start = new DOTweenCYInstruction.WaitForStart(tween);
        var position = new DOTweenCYInstruction.WaitForPosition(tween, 0.5f);
        var completion = new DOTweenCYInstruction.WaitForCompletion(tween);
        var loop = new DOTweenCYInstruction.WaitForElapsedLoops(tween, 1);
        var kill = new DOTweenCYInstruction.WaitForKill(tween);
        // Before any frame runs, every wait still reports keepWaiting.
        Assert.True(start.keepWaiting && position.keepWaiting && completion.keepWaiting && loop.keepWaiting && kill.keepWaiting);

        Play("wait 0.2");
        Assert.False(start.keepWaiting);
        Assert.True(position.keepWaiting && completion.keepWaiting && loop.keepWaiting);

        // At 0.6 seconds the tween has passed position 0.5 but has not finished or been killed.
        Play("wait 0.4");
        Assert.False(position.keepWaiting);
        Assert.True(completion.keepWaiting && kill.keepWaiting);

        // At 1.1 seconds the tween has completed one loop and, with DOTween's default auto-kill,
        // been killed, so all three waits end.
        Play("wait 0.5");
        Assert.False(completion.keepWaiting || loop.keepWaiting || kill.keepWaiting);

        Tweener killed = new GameObject("Killed").transform.DOLocalMove(Vector3.one, 1);
        var rewind = new DOTweenCYInstruction.WaitForRewind(killed);
        Play("wait 0.2");
        Assert.True(rewind.keepWaiting);
        killed.Kill();
        // Killing a tween ends both the rewind wait and a new completion wait, though it neither
        // rewound nor completed.
        Assert.False(rewind.keepWaiting || new DOTweenCYInstruction.WaitForCompletion(killed).keepWaiting);
    }
}
