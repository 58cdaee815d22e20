/*
 * Keeps one UI manager, reached through the static instance: the first to wake is kept and any
 * later copy's object is destroyed. Its methods switch the in-game canvas and chaos bar and write
 * the time left. At the end, DisplayTally picks a verdict by comparing the room manager's chaos
 * fill with two GameManager thresholds, testing the lower one first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton for the menu, in-game and tally UI.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public GameObject MainMenuCanvas;
    [SerializeField]
    private GameObject ingameCanvas;
    [SerializeField]
    private GameObject chaosBar;
    [SerializeField]
    private GameObject tally;
    [SerializeField]
    private Text timerText;
    [SerializeField]
    private Text tallyText;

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
    }

    public void ShowIngameUI(bool show)
    {
        ingameCanvas.SetActive(show);
    }

    public void SetChaosScoreEnabled(bool show)
    {
        chaosBar.SetActive(show);
    }

    public void UpdateTimerUI(float secondsLeft)
    {
        // The cast truncates, and only the seconds are padded: 125.9 gives 2:05.
        int seconds = (int)secondsLeft;
        timerText.text = seconds / 60 + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// The verdict comes from how full the chaos bar is at the end of the round.
    /// </summary>
    public void DisplayTally()
    {
        float chaos = RoomObjectManager.Instance.ChaosBarFillAlpha;
        if (chaos <= GameManager.instance.cleanStateValue)
        {
            tallyText.text = "Clean room!";
        }
        else if (chaos <= GameManager.instance.mediumChaosValue)
        {
            tallyText.text = "A bit of chaos";
        }
        else
        {
            tallyText.text = "Total chaos!";
        }
        tally.SetActive(true);
    }
}
