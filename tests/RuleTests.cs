/*
 * Checks scoring and display rules directly: chaos scores from touched areas and supporting
 * objects, the empty chaos bar, look limits and dead zone, and the tally verdict thresholds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ObjectScoresByTheAreaThatWhatItRestsOnTouches()
    {
        Play.ToRound();
        var lower = Play.Named<RoomObject>("Book");
        var upper = Play.Named<RoomObject>("Toy");
        // Clearing the upper object's areas leaves its score to depend only on the object it rests
        // on.
        upper.TouchingAreas.Clear();
        upper.TouchingObjects.Add(lower);

        lower.TouchingAreas.Clear();
        lower.TouchingAreas.Add(Play.Named<AreaComponent>("Floor"));
        // The lower object is evaluated first so the upper one sees its updated areas.
        lower.EvaluateChaosScore();
        upper.EvaluateChaosScore();
        Assert.Equal(1, upper.currentChaosScore);

        lower.TouchingAreas[0] = Play.Named<AreaComponent>("Shelf");
        lower.EvaluateChaosScore();
        upper.EvaluateChaosScore();
        Assert.Equal(0, upper.currentChaosScore);

        // With its order areas emptied, the shelf no longer counts as tidy, so the book scores 1.
        Play.Named<AreaComponent>("Shelf").OrderAreas = new OrderAreaType[0];
        lower.EvaluateChaosScore();
        Assert.Equal(1, lower.currentChaosScore);
    }

    [Fact]
    public void NoObjectsGiveAnEmptyChaosBar()
    {
        Engine.Reset();
        var manager = new GameObject("RoomObjectManager").AddComponent<RoomObjectManager>();
        manager.UpdateChaosScore();
        // With no objects at all the fill must be 0.
        Assert.Equal(0, manager.ChaosBarFillAlpha);
    }

    [Fact]
    public void LookStaysInsideItsVerticalLimitsAndIgnoresSmallInput()
    {
        Play.ToRound();
        Input.SetAxis("RotateHorizontal", 0.25f);
        Engine.Run(0.5f);
        // A 0.25 turn input must not move the head, so small input is ignored.
        Assert.Equal(0, Scenes.Head.eulerAngles.y, 3);
        Input.SetAxis("RotateVertical", 1);
        Engine.Run(2f);
        // eulerAngles reports pitch in 0 to 360, so 310 is the -50 degree limit and 50 is the
        // opposite one.
        Assert.Equal(310, Scenes.Head.eulerAngles.x, 2);
        Input.SetAxis("RotateVertical", -1);
        Engine.Run(3f);
        Assert.Equal(50, Scenes.Head.eulerAngles.x, 2);
    }

    [Theory]
    [InlineData(0.4f, "Clean room!")]
    [InlineData(0.7f, "A bit of chaos")]
    [InlineData(0.71f, "Total chaos!")]
    public void TallyRatesTheRoomByTheChaosBar(float fill, string verdict)
    {
        // 0.7 still reads as a bit of chaos and 0.71 as total, so the boundary lies between them.
        Play.ToRound();
        RoomObjectManager.Instance.chaosBarFillAlpha = fill;
        UIManager.instance.DisplayTally();
        Assert.Equal(verdict, Scenes.TallyText.text);
    }
}
