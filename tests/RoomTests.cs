/*
 * Exercises the room scene end to end through the Play, Input and Engine helpers: each test starts
 * a round, sets input axes or presses buttons, advances simulated time, then checks positions,
 * held state, chaos scores or console output. Input axes are static, so each one is set back to 0
 * before the next phase to keep only the intended axis active.
 */
using System;
using Object = UnityEngine.Object;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests
{
    [Fact]
    public void PlayerWalksWhereTheHeadFacesTurnsAndStopsWhenInputIsOff()
    {
        Play.ToRound();
        Input.SetAxis("MoveVertical", 1);
        Engine.Run(1f);
        // One second of full forward input must leave the player near z = -1; the range absorbs
        // frame timing.
        Assert.InRange(Scenes.Player.transform.position.z, -1.1f, -0.9f);
        Input.SetAxis("MoveVertical", 0);
        Input.SetAxis("RotateHorizontal", 1);
        Engine.Run(1f);
        // One second of full turn input must yaw the head about 90 degrees.
        Assert.InRange(Scenes.Head.eulerAngles.y, 89f, 91f);
        Input.SetAxis("RotateHorizontal", 0);
        var before = Scenes.Player.transform.position;
        Input.SetAxis("MoveVertical", 1);
        Engine.Run(0.5f);
        // After the 90 degree turn, half a second forward must move about 2.5 along x and almost
        // nothing along z, so walking follows the head's facing.
        Assert.InRange((Scenes.Player.transform.position - before).x, 2.4f, 2.6f);
        Assert.InRange((Scenes.Player.transform.position - before).z, -0.1f, 0.1f);

        // With input switched off, turn input must leave the yaw at 90.
        Scenes.Player.GetComponent<Player_Controller>().ToggleInput(false);
        Input.SetAxis("RotateHorizontal", 1);
        Engine.Run(0.5f);
        Assert.InRange(Scenes.Head.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void ArmGrabsToTheHandThrowsForwardAndTheOtherArmCannotTakeIt()
    {
        Play.ToRound();
        var ball = Play.Place("Ball", new Vector3(0, 0.3f, -5));
        Play.Press("PickupRight");
        Engine.Run(1f);
        Assert.True(ball.IsHeld);
        Assert.True((ball.transform.position - Play.Named<Transform>("RightHand").position).magnitude < 0.1f);
        // The left arm presses pickup while the right hand holds the ball; the ball must stay at
        // the right hand.
        Play.Press("PickupLeft");
        Engine.Run(0.5f);
        Assert.True((ball.transform.position - Play.Named<Transform>("RightHand").position).magnitude < 0.1f);
        // Exactly one RoomObject in the scene may be held.
        Assert.Single(Object.FindObjectsOfType<RoomObject>(), o => o.IsHeld);

        // A second right press lets go; three seconds later the ball, placed at z = -5, must be
        // past z = -2 and nearly at rest.
        Play.Press("PickupRight");
        Engine.Run(3f);
        Assert.False(ball.IsHeld);
        Assert.True(ball.transform.position.z > -2f);
        Assert.True(ball.OwnRigidbody.velocity.sqrMagnitude < 0.1f);

        Play.Place("Ball", new Vector3(0, 0.3f, -5));
        // The gamepad grab axis holds while it is 1, and setting it back to 0 must release within
        // a single Engine.Step.
        Input.SetAxis("GamepadGrabRightMac", 1);
        Engine.Run(0.5f);
        Assert.True(ball.IsHeld);
        Input.SetAxis("GamepadGrabRightMac", 0);
        Engine.Step();
        Assert.False(ball.IsHeld);
    }

    [Fact]
    public void ArmMeshesTurnTowardThePositioners()
    {
        Play.ToRound();
        Engine.Run(1f);
        var arm = Play.Named<Transform>("RightArm");
        var toElbow = (Play.Named<Transform>("RightElbowPositioner").position - arm.position).normalized;
        Assert.Equal(arm.position, Play.Named<Transform>("RightArmMesh").position);
        // A dot product above 0.99 means the shoulder's up axis points at the elbow positioner
        // within about 8 degrees.
        Assert.True(Vector3.Dot(Play.Named<Transform>("RightShoulder").up, toElbow) > 0.99f);
    }

    [Fact]
    public void ChaosBarFollowsWhereObjectsLie()
    {
        Play.ToRound();
        Scenes.Pet.SetActive(false);
        Engine.Run(6f);
        var trash = Play.Place("Trash", new Vector3(5, 0.9f, -4));
        var book = Play.Place("Book", new Vector3(-5, 1.9f, 6));
        var ball = Play.Place("Ball", new Vector3(4, 1.3f, 4));
        Assert.Equal(0, book.currentChaosScore);
        Assert.Equal(1, ball.currentChaosScore);
        // Unity's bool conversion reports a destroyed object as false, so the trash placed here
        // must be gone.
        Assert.False(trash);
        var objects = Object.FindObjectsOfType<RoomObject>();
        // The bar's fill must equal the mean chaos score of all RoomObjects to three decimals.
        Assert.Equal(objects.Sum(o => o.currentChaosScore) / objects.Length, Scenes.ChaosFill.fillAmount, 3);
    }

    [Fact]
    public void MostObjectsAreThrownSoonAfterTheRoundStarts()
    {
        Play.ToRound();
        Engine.Run(1.2f);
        var objects = Object.FindObjectsOfType<RoomObject>();
        var before = objects.Select(o => o.transform.position).ToArray();
        float fillBefore = Scenes.ChaosFill.fillAmount;
        Engine.Run(0.6f);
        // Objects that moved more than 0.2 in the 0.6 seconds after the snapshot count as thrown;
        // integer division means, for example, 3 of 7 is enough.
        int thrown = objects.Where((o, i) => (o.transform.position - before[i]).magnitude > 0.2f).Count();
        Assert.InRange(thrown, objects.Length / 2, objects.Length);
        Assert.True(Scenes.ChaosFill.fillAmount > fillBefore);
    }

    [Fact]
    public void CollisionsAndPickUpsPlaySoundsButThePlayerMakesNone()
    {
        var console = Console.Out;
        var output = new StringWriter();
        try
        {
            Play.ToRound();
            // Output is captured only after six seconds, so sounds from the round's start are not
            // counted.
            Engine.Run(6f);
            Console.SetOut(output);
            Play.Place("Ball", new Vector3(0, 0.3f, -3));
            Assert.Contains("sound: Ball", output.ToString());

            // Clearing the buffer between phases lets each assertion see only its own phase's
            // output.
            output.GetStringBuilder().Clear();
            Input.SetAxis("MoveVertical", 1);
            Engine.Run(1f);
            Input.SetAxis("MoveVertical", 0);
            Assert.DoesNotContain("sound: Ball", output.ToString());

            Play.Place("Ball", new Vector3(0, 0.3f, 0));
            output.GetStringBuilder().Clear();
            Play.Press("PickupRight");
            // No Engine.Run follows the press, so the single sound line must come from the pickup
            // itself.
            Assert.Single(output.ToString().Split(Environment.NewLine), line => line == "sound: Ball");
        }
        finally
        {
            // Restored in finally so a failed assertion does not leave later tests writing into
            // this buffer.
            Console.SetOut(console);
        }
    }
}
