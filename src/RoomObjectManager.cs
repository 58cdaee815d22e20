/*
 * Keeps one shared registry of room objects and turns their summed chaos scores into a 0-to-1 fill
 * ratio. Objects adjust the running totals as they enable and disable, and UpdateChaosScore resums
 * everything from the list. At start a coroutine waits for enough objects, then flings a random
 * share of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomObjectManager : MonoBehaviour
{
    public static RoomObjectManager Instance;

    private List<RoomObject> allObjects = new List<RoomObject>();
    private float maxChaosScore;
    public float currentChaosScore;
    
    public float chaosBarFillAlpha;
    
        
    public float MaxChaosScore
    {
        get { return maxChaosScore; }
    }
        
    public float CurrentChaosScore
    {
        get { return currentChaosScore; }
    }

    public float ChaosBarFillAlpha
    {
        get { return chaosBarFillAlpha; }
    }

    private void Awake()
    {
        if (!Instance)
            Instance = this;
        else Destroy(this.gameObject);
    }

    private void Start()
    {
        CreateChaos();
    }

    public void RegisterObject(RoomObject newObject)
    {
        // The running totals shift by the object's scores at the moment of the call. Later changes
        // to those scores are picked up only when UpdateChaosScore resums.
        maxChaosScore += newObject.maxChaosScore;
        currentChaosScore += newObject.currentChaosScore;
        
        allObjects.Add(newObject);
    }

    public void DeregisterObject(RoomObject oldObject)
    {
        maxChaosScore -= oldObject.maxChaosScore;
        currentChaosScore -= oldObject.currentChaosScore;
        
        allObjects.Remove(oldObject);
    }

    public void UpdateChaosScore()
    {
        currentChaosScore = 0;
        maxChaosScore = 0;
        RoomObject roomObject = null;
        /// Sum the current score up and also make sure we know the total score we can get.
        for (int i = 0 ,c = allObjects.Count; i < c; i++)
        {
            roomObject = allObjects[i];
            
            currentChaosScore += roomObject.currentChaosScore;
            maxChaosScore += roomObject.maxChaosScore;
        }
        
        // break out of here before Dividing.
        if (maxChaosScore <= 0)
        {
            // With no objects registered, or scores summing to zero or less, the fill is 0 instead
            // of a division by zero.
            chaosBarFillAlpha = 0;
            return;
        }

        // For example, 3 of 10 objects scoring 1 each gives a fill of 0.3.
        chaosBarFillAlpha = currentChaosScore / maxChaosScore;
    }

    public void CreateChaos()
    {
        StartCoroutine(CreateChaosCo());
    }

    private IEnumerator CreateChaosCo()
    {
        // Polls every half second until at least ten objects have registered. With fewer, it never
        // continues.
        while (allObjects.Count < 10)
        {
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(1.5f);
        
        for (int i = 0, c = allObjects.Count; i < c; i++)
        {
            // Roughly seven in ten objects get pushed.
            if (UnityEngine.Random.Range(0f, 1f) > 0.3f)
            {
                Vector3 normalized = UnityEngine.Random.insideUnitSphere;
                // The y component is made non-negative, so no push points downward.
                normalized.y = Mathf.Abs(normalized.y);
                allObjects[i].OwnRigidbody.velocity = normalized * UnityEngine.Random.Range(2f, 14f);
                allObjects[i].OwnRigidbody.angularVelocity = normalized * 3;
            }
        }
    }
}
