/*
 * Drives the game from intro through menu, round and end and back, using the Play helpers to start
 * fresh and press inputs, Engine.Run to advance simulated seconds, and the Scenes objects to read
 * what is shown. Every Play entry resets the Engine and seeds Random with 7, so the timings
 * asserted here repeat from run to run. Most timing checks come in pairs just before and just
 * after a moment, so each pins that moment to a small window.
 */
using UnityEngine;
using Xunit;

public class MenuAndRoundTests
{
    [Fact]
    public void IntroLoadsTheMenuAfterItsClipOrAtOnceOnEscape()
    {
        Play.FromStart();
        // The intro cutscene is still present at 2.9 seconds and the menu is up by 3.1 seconds, so
        // the switch falls between the two.
        Engine.Run(2.9f);
        Assert.Equal(1, Play.Count<CutsceneTransition>());
        Engine.Run(0.2f);
        Assert.True(Scenes.MenuCanvas.activeInHierarchy);

        // Escape shows the menu at once. Four more seconds must neither replace that canvas
        // (Assert.Same) nor leave a second GameManager, so the skipped cutscene may not load the
        // menu again when its own time runs out.
        Play.FromStart();
        Play.Press(KeyCode.Escape);
        var menu = Scenes.MenuCanvas;
        Assert.True(menu.activeInHierarchy);
        Engine.Run(4f);
        Assert.Same(menu, Scenes.MenuCanvas);
        Assert.Equal(1, Play.Count<GameManager>());
    }

    [Fact]
    public void StartHidesTheMenuAndStartsOneRound()
    {
        Play.ToRound();
        Assert.False(Scenes.MenuCanvas.activeInHierarchy);
        Assert.True(Scenes.IngameCanvas.activeInHierarchy);
        Assert.True(Scenes.ChaosBar.activeInHierarchy);
        Assert.Equal(1, Play.Count<RoomObjectManager>());
        Assert.Equal(1, Play.Count<Player_Controller>());
        Assert.Equal(GameManager.GameState.Gameplay, GameManager.instance.gameState);
    }

    [Fact]
    public void TimerCountsDownFromTheMusicLengthAndEndsTheRound()
    {
        // After 59.9 seconds the round is still going and after 60.1 it has ended with the timer
        // at 0:00, so the end falls between the two.
        Play.ToRound();
        Engine.Run(10f);
        Assert.Equal("0:49", Scenes.TimerText.text);
        Engine.Run(49.9f);
        Assert.False(GameManager.instance.IsGameFinished);
        Engine.Run(0.2f);
        Assert.Equal("0:00", Scenes.TimerText.text);
        Assert.Equal(GameManager.GameState.End, GameManager.instance.gameState);
    }

    [Fact]
    public void EndShowsTheEndCameraThenTheAnimationThenTheTally()
    {
        Play.ToRound();
        // At 60.1 seconds the round has just ended. The animator having no state yet, then
        // "cutscene_end" two seconds later, then the tally only after three more, checks the order
        // as well as the timing.
        Engine.Run(60.1f);
        Assert.False(Scenes.IngameCanvas.activeInHierarchy);
        Assert.False(Scenes.ChaosBar.activeInHierarchy);
        Assert.True(Scenes.EndCamera.activeInHierarchy);
        Assert.Equal(8f, Scenes.EndCamera.transform.position.y);
        Assert.Null(Scenes.EndAnimator.currentState);
        Engine.Run(2f);
        Assert.Equal("cutscene_end", Scenes.EndAnimator.currentState);
        Assert.False(Scenes.Tally.activeInHierarchy);
        Engine.Run(3f);
        Assert.True(Scenes.Tally.activeInHierarchy);
        Assert.NotEqual("", Scenes.TallyText.text);
    }

    [Fact]
    public void StartAtTheEndReloadsTheMenuAloneAndANewRoundCanStart()
    {
        Play.ToRound();
        // At 62 seconds the round has ended. The start button then returns to the menu with none
        // of the round's objects left and still exactly one GameManager.
        Engine.Run(62f);
        Play.Press("GamepadStartButtonMac");
        Assert.True(Scenes.MenuCanvas.activeInHierarchy);
        Assert.Equal(0, Play.Count<RoomObjectManager>());
        Assert.Equal(0, Play.Count<Player_Controller>());
        Assert.Equal(1, Play.Count<GameManager>());

        // StartGame is called directly rather than pressed. A timer of 0:59 half a second later
        // shows that the countdown restarted and did not carry on from the ended round.
        Object.FindObjectOfType<MenuHandler>().StartGame();
        Engine.Run(0.5f);
        Assert.Equal(GameManager.GameState.Gameplay, GameManager.instance.gameState);
        Assert.Equal(1, Play.Count<RoomObjectManager>());
        Assert.Equal("0:59", Scenes.TimerText.text);
    }

    [Fact]
    public void QuitButtonQuits()
    {
        Play.ToMenu();
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // Application.quitting is static and outlives the test, so the handler is removed again
        // before the assert to keep it from reaching later tests.
        Application.quitting += onQuit;
        Object.FindObjectOfType<GameManager>().QuitGame();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
