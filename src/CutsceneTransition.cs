/*
 * Plays a cutscene, then loads build scene 1. The load happens when the Animation's clip length
 * has run out, or earlier if Escape or the gamepad start button is pressed. sceneEnded stops the
 * timer from loading the scene a second time after a skip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneTransition : MonoBehaviour
{
    public float cutSceneLength;
    public AnimationClip cutSceneClip;

    private string inputStartButton = "GamepadStartButtonMac";
    private bool sceneEnded;

    private void Start()
    {
        // Needs an Animation component with a clip on this object; the clip's length sets the
        // wait.
        cutSceneClip = GetComponent<Animation>().clip;
        cutSceneLength = cutSceneClip.length;
        StartCoroutine(WaitForCutsceneToEnd(cutSceneLength));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown(inputStartButton))
        {
            LoadScenes();
        }
    }

    private IEnumerator WaitForCutsceneToEnd(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (!sceneEnded)
        {
            LoadScenes();
        }
    }

    private void LoadScenes()
    {
        sceneEnded = true;
        SceneManager.LoadScene(1);
    }
}
