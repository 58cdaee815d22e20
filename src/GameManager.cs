/*
 * Runs the round as a singleton with three states. MainMenu moves to Gameplay through
 * StartGameRound, which loads scenes 2 and 3 on top of the current one, shows the in-game UI and
 * starts the timer. When the timer calls ReachedEndOfCounter, the state becomes End. A coroutine
 * then hides the UI, swaps to the end camera, plays "cutscene_end" and shows the tally. In End,
 * the start button reloads scene 1 alone, which drops the additive scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Any later GameManager destroys its own object.
    /// </summary>
    public static GameManager instance;

    public GameState gameState;

    public float cleanStateValue = 0.4f;
    public float mediumChaosValue = 0.7f;

    private bool isGameFinished;

    public bool IsGameFinished { get => isGameFinished;}

    [SerializeField]
    private Timer timer;

    [SerializeField]
    private Transform endCameraPosition;

    public Animator endSequenceAnimator;

    private string inputStartButton = "GamepadStartButtonMac";
    private GameObject MainCam;
    [SerializeField]
    private GameObject endCam;

    public enum GameState
    {
        MainMenu,
        Gameplay,
        End
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        gameState = GameState.MainMenu;
    }

    private void Update()
    {
        // In Gameplay the start button does nothing here.
        if (Input.GetButtonDown(inputStartButton))
        {
            switch (gameState)
            {
                case GameState.MainMenu:
                    StartGameRound();
                    break;
                case GameState.End:
                    RestartGame();
                    break;
            }
        }
    }

    public void StartGameRound()
    {
        UIManager.instance.MainMenuCanvas.SetActive(false);
        gameState = GameState.Gameplay;
        // The additive mode keeps the current scene, with this manager and the UI, loaded under
        // the gameplay scenes.
        SceneManager.LoadScene(2, LoadSceneMode.Additive);
        SceneManager.LoadScene(3, LoadSceneMode.Additive);
        UIManager.instance.ShowIngameUI(true);
        UIManager.instance.SetChaosScoreEnabled(true);
        timer.StartTimer();

    }

    public void RestartGame()
    {
        UIManager.instance.MainMenuCanvas.SetActive(true);
        gameState = GameState.MainMenu;
        // The single mode unloads every loaded scene, including the additive ones from
        // StartGameRound.
        SceneManager.LoadScene(1);
    }

    public void ReachedEndOfCounter()
    {
        Debug.Log("REACHED END OF COUNTER");
        FinishGame();
    }

    private void FinishGame()
    {
        Debug.Log("FINISH GAME");
        isGameFinished = true;
        gameState = GameState.End;
        StartCoroutine(StartEndSequence());
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private IEnumerator StartEndSequence()
    {
        UIManager.instance.SetChaosScoreEnabled(false);

        // Moves and enables the end camera only the first time the sequence runs, since MainCam is
        // set here.
        if(MainCam == null)
        {
            MainCam = Camera.main.gameObject;

            UIManager.instance.ShowIngameUI(false);
            endCam.transform.position = endCameraPosition.position;
            endCam.SetActive(true);
        }


        // Gives 2 seconds on the end camera before the animation, then 3 more before the tally.
        yield return new WaitForSeconds(2f);

        if (endSequenceAnimator == null)
        {
            // Looked up by tag only when no animator is assigned. An object with that tag must
            // exist or this throws. The end animation plays either way.
            endSequenceAnimator = GameObject.FindWithTag("animatorIneed").GetComponent<Animator>();
        }
        endSequenceAnimator.Play("cutscene_end");

        yield return new WaitForSeconds(3f);

        UIManager.instance.DisplayTally();
    }
}
