using UnityEngine;

/// <summary>
/// The timer counts the seconds down and keeps the player up to date on how many seconds are left.
/// It also makes sure that once the timer hits 0 that the game ends.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Timer : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    private AudioClip musicClip;

    private float totalSeconds;
    public float secondsLeft;
    private bool running;

    /// <summary>
    /// The round lasts as long as the music clip, so an AudioSource clip must be assigned.
    /// </summary>
    private void OnEnable()
    {
        audioSource = GetComponent<AudioSource>();
        musicClip = audioSource.clip;
        totalSeconds = musicClip.length;
    }

    public void StartTimer() 
    {
        secondsLeft = totalSeconds;
        running = true;
    } 

    private void FixedUpdate()
    {
        // Time.deltaTime is the fixed step here; counting stops once the game is finished.
        if (running && !GameManager.instance.IsGameFinished)
        {
            SubtractTime();
            UIManager.instance.UpdateTimerUI(secondsLeft);
        } 
    }

    private void SubtractTime() 
    {
        secondsLeft -= Time.deltaTime;

        // Clamped so the UI never shows a negative value; running stays true, so this repeats each
        // step until the game reports finished.
        if (secondsLeft <= 0)
        {
            secondsLeft = 0;
            ReachedEndOfCounter();
        }  
    }

    /// <summary>
    /// Once the timer reaches 0, it calls this function to trigger whatever should happen after the timer has reached 0.
    /// In the Game's case at the time of writing, the game should end.
    /// </summary>
    private void ReachedEndOfCounter()
    {
        GameManager.instance.ReachedEndOfCounter();
    }
}
