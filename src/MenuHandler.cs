/*
 * Starts a round from the main menu. The gamepad start button, or a UI call to StartGame, hides
 * the menu canvas and tells the GameManager to begin. If the static instance is not set yet, the
 * manager is looked up in the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MenuHandler : MonoBehaviour
{
    public GameObject MainMenuCanvas;
    public GameObject credits;
    string inputStartButton = "GamepadStartButtonMac";

    private static bool weirdSceneCleanup = false;

    private void Awake()
    {

    }

    private void Update()
    {
        if (Input.GetButtonDown(inputStartButton))
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        MainMenuCanvas.SetActive(false);

        if (GameManager.instance != null)
        {
            GameManager.instance.StartGameRound();
        }
        else
        {
            FindObjectOfType<GameManager>().StartGameRound();
        }
    }
}
