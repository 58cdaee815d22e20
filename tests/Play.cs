using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes from a fresh start, as a player at the controls would.
/// </summary>
public static class Play
{
    public static void FromStart()
    {
        Engine.Reset();
        Random.InitState(7);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    public static void ToMenu()
    {
        FromStart();
        Press(KeyCode.Escape);
    }

    public static void ToRound()
    {
        ToMenu();
        Press("GamepadStartButtonMac");
    }

    public static void Press(string button)
    {
        Input.PressButton(button);
        Engine.Step();
        Engine.Step();
    }

    public static void Press(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Step();
        Engine.Step();
    }

    public static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    public static T Named<T>(string name) where T : Component => System.Array.Find(Object.FindObjectsOfType<T>(), c => c.name == name);

    /// <summary>
    /// Lays a room object down at a spot and lets it settle there.
    /// </summary>
    public static RoomObject Place(string name, Vector3 position)
    {
        var thing = Named<RoomObject>(name);
        thing.transform.position = position;
        thing.OwnRigidbody.velocity = Vector3.zero;
        thing.OwnRigidbody.angularVelocity = Vector3.zero;
        Engine.Run(1f);
        return thing;
    }
}
