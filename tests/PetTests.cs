/*
 * Checks the pet's behaviour in a round: wandering, pooping and smelling, a jump near the edge,
 * chasing and eating held food, and being carried and then set back on its home parent. The tests
 * place the pet and room objects by hand, press pickup inputs, and advance simulated time. They
 * read the pet's log lines by capturing console output, which Debug.Log writes to.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

public class PetTests
{
    /// <summary>
    /// This is looked up on each access, so it always gives the pet of the scene built by the
    /// current test.
    /// </summary>
    private static PetAI Pet => Scenes.Pet.GetComponent<PetAI>();

    [Fact]
    public void PetWandersPoopsSmellsAndJumpsAtWalls()
    {
        var console = Console.Out;
        var output = new StringWriter();
        // Console output is redirected into a StringWriter so the pet's log lines can be searched.
        // The finally block restores it even when an assert fails, so later tests do not write
        // into this writer.
        Console.SetOut(output);
        try
        {
            Play.ToRound();
            var start = Scenes.Pet.transform.position;
            Engine.Run(40f);
            Assert.True((Scenes.Pet.transform.position - start).magnitude > 1f);
            Assert.Contains("Smelling for Food", output.ToString());
            Assert.Contains("Making a new Poop", output.ToString());
            // At least one spawned "Poop(Clone)" room object must exist with a chaos score of 1.
            Assert.Contains(Object.FindObjectsOfType<RoomObject>(), o => o.name == "Poop(Clone)" && o.currentChaosScore == 1);
        }
        finally
        {
            Console.SetOut(console);
        }

        // Placed at x 9.75 and given 0.1 seconds, the pet must have its agent switched off and be
        // above 0.3 in height, so it is mid-jump. Its agent must be back on within another 1.5
        // seconds.
        Scenes.Pet.transform.position = new Vector3(9.75f, 0.2f, 0);
        Engine.Run(0.1f);
        Assert.False(Scenes.Pet.GetComponent<NavMeshAgent>().enabled);
        Assert.True(Scenes.Pet.transform.position.y > 0.3f);
        Engine.Run(1.5f);
        Assert.True(Scenes.Pet.GetComponent<NavMeshAgent>().enabled);
    }

    /// <summary>
    /// Runs once with the food held out of reach for four seconds and once with no such wait.
    /// </summary>
    [Theory]
    [InlineData(4f)]
    [InlineData(0f)]
    public void HeldFoodIsSmelledChasedAndEaten(float secondsOutOfReach)
    {
        Play.ToRound();
        Scenes.Pet.transform.position = new Vector3(8, 0.2f, 8);
        Engine.Run(5f);
        var food = Play.Place("Food", new Vector3(0, 0.3f, -5));
        Play.Place("Ball", new Vector3(5, 0.3f, -8));
        Scenes.Pet.transform.position = new Vector3(0, 0.2f, -2.5f);
        // Picking up the food must at once set the pet's foundFood and point its food at that
        // object.
        Play.Press("PickupRight");
        Assert.True(food.IsHeld);
        Assert.True(Pet.foundFood);
        Assert.Same(food.transform, Pet.food);

        var particles = food.GetComponent<ParticleSystem>();
        // RotateVertical at 1 keeps the food where the pet does not start eating. At -1 the loop
        // steps frame by frame until the particles start, capped at 200 frames so a failure ends
        // at the assert rather than looping forever.
        Input.SetAxis("RotateVertical", 1);
        Engine.Run(secondsOutOfReach);
        Assert.False(particles.isPlaying);
        Input.SetAxis("RotateVertical", -1);
        for (int frame = 0; frame < 200 && !particles.isPlaying; frame++)
        {
            Engine.Step();
        }
        Assert.True(particles.isPlaying);
        Engine.Run(Pet.eatingTime + 0.1f);
        // A destroyed object tests false, so this checks that eating destroyed the food. The pet
        // then drops foundFood and its agent is enabled again.
        Assert.False(food);
        Assert.False(Pet.foundFood);
        Assert.True(Scenes.Pet.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void CarriedPetDetachesAndHopsHomeAfterLyingStill()
    {
        Play.ToRound();
        Engine.Run(5f);
        Play.Place("Ball", new Vector3(5, 0.3f, -8));
        // The grabber's parent is kept as the home it must return to. Picking up the pet must
        // detach the grabber and make its Rigidbody dynamic.
        var body = Object.FindObjectOfType<PetGrabber>().transform;
        var home = body.parent;
        Scenes.Pet.transform.position = new Vector3(0, 0.2f, -4.6f);
        Play.Press("PickupRight");
        Assert.Null(body.parent);
        Assert.False(body.GetComponent<Rigidbody>().isKinematic);

        Engine.Run(1f);
        // The second press drops the pet. It stays detached for 2.5 seconds and is back on its
        // home within 1.5 more, at the home's position and kinematic again.
        Play.Press("PickupRight");
        Engine.Run(2.5f);
        Assert.Null(body.parent);
        Engine.Run(1.5f);
        Assert.Same(home, body.parent);
        Assert.Equal(home.position, body.position);
        Assert.True(body.GetComponent<Rigidbody>().isKinematic);
    }
}
