/*
 * Plays the FMOD Studio event emitter on this object for collisions and pickups. Both calls play
 * the same event and do nothing when no emitter is found.
 */
using UnityEngine;
using FMODUnity;

public class ObjectSoundComponent : MonoBehaviour
{
    private StudioEventEmitter emitter;

    void Start()
    {
        emitter = GetComponent<StudioEventEmitter>();
    }

    void Update()
    {

    }

    public void PlayCollisionSound()
    {
        if (emitter != null)
        {
            emitter.Play();
        }
    }

    public void PlayPickUpSound()
    {
        if (emitter != null)
        {
            emitter.Play();
        }
    }
}
