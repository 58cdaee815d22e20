using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Chaos score is 1 while moving or touching an area not in validOrderAreas, otherwise 0.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ObjectSoundComponent))]
public class RoomObject : MonoBehaviour
{
    private ObjectSoundComponent osc;
    
    public List<OrderAreaType> validOrderAreas = new List<OrderAreaType>();

    public float maxChaosScore = 1;
    public float currentChaosScore = 1;

    [HideInInspector] public Rigidbody OwnRigidbody;

	public bool IsHeld;
    public bool isInValidArea;
    public bool TouchingIllegalArea;
    [SerializeField] private bool deleteWhenInCorrectArea;
    public List<AreaComponent> TouchingAreas = new List<AreaComponent>();
    public List<RoomObject> TouchingObjects = new List<RoomObject>();

    private bool isMoving;

    public Action OnBeingGrabbed;
    public Action OnBeingDropped;

    public Action OnStoppedMoving;
    
    private void Start()
    {
        osc = GetComponent<ObjectSoundComponent>();
        OwnRigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        // Scored before registering so the manager adds this object's current value.
        EvaluateChaosScore();
        RoomObjectManager.Instance?.RegisterObject(this);
    }

    private void OnDisable()
    {
        RoomObjectManager.Instance?.DeregisterObject(this);
    }
    public void GetPickedUp()
    {
        OnBeingGrabbed?.Invoke();
        osc?.PlayPickUpSound();
        IsHeld = true;
        // Holding food makes the pet smell it; dropping it stops that.
        if(gameObject != null && gameObject.tag == "food")
        {
            FindObjectOfType<PetAI>().ForceToSmell(gameObject.transform, true);
        }
    }

    public void GetDropped()
    {
        OnBeingDropped?.Invoke();
		IsHeld = false;
        if (gameObject.tag == "food")
        {
            FindObjectOfType<PetAI>().ForceToSmell(gameObject.transform, false);
        }
    }

    /// Normally we would need to manage this by checking the position of the object.
    /// This couldve been done either by checking every distance by frame or trigger sensors of certain objects.
    /// Instead since unity has a pretty cool managed collision system, we just check for OnCollisionEnter
    private void OnCollisionEnter(Collision collision)
    {
        Transform currentTransform = collision.transform;
        RoomObject roomObject = currentTransform.GetComponent<RoomObject>();
        AreaComponent area = currentTransform.GetComponent<AreaComponent>();
        
        /// Due to unitys system of objects being spread out over many gameObjects with help of the colliders we have to trace the object up.
        while (area == null && roomObject == null && currentTransform != null)
        {
            area = currentTransform.GetComponent<AreaComponent>();
            roomObject = currentTransform.GetComponent<RoomObject>();
            
            currentTransform = currentTransform.parent;
        }

        // An area found in the hierarchy wins, and the collider is then not recorded as an object.
        if (area != null)
        {
            // Several colliders of one owner may enter, but each owner is listed once.
            if (TouchingAreas.Contains(area) == false)
            {
                TouchingAreas.Add(area);
            }
        } else if (roomObject != null)
        {
            if (TouchingObjects.Contains(roomObject) == false)
            {
                TouchingObjects.Add(roomObject);
            }
        }
        
        // Contact with the player makes no sound.
        if (!collision.gameObject.CompareTag("Player"))
        {
	        osc?.PlayCollisionSound();
        }
    }
    
    private void OnCollisionExit(Collision collision)
    {
        Transform currentTransform = collision.transform;
        RoomObject roomObject = currentTransform.GetComponent<RoomObject>();
        AreaComponent area = currentTransform.GetComponent<AreaComponent>();
        
        /// Due to unitys system of objects being spread out over many gameObjects with help of the colliders we have to trace the object up.
        while (area == null && roomObject == null && currentTransform != null)
        {
            area = currentTransform.GetComponent<AreaComponent>();
            roomObject = currentTransform.GetComponent<RoomObject>();
            
            currentTransform = currentTransform.parent;
        }

        if (area != null)
        {
            // Removing an entry that is not listed does nothing.
            TouchingAreas.Remove(area);
        } else if (roomObject != null)
        {
            TouchingObjects.Remove(roomObject);
        }
    }

    private void Update()
    {
        /// We dont want to check the chaos score all the time since that would affect performance.
        /// Instead we only check if the object is moving because once it stops moving, no collision chage could occur.
        if (OwnRigidbody.velocity.sqrMagnitude > 0.1f || OwnRigidbody.angularVelocity.sqrMagnitude > 0.1f)
        {
            if (isMoving == false)
            {
                isMoving = true;
                // While moving, the object counts as fully chaotic.
                currentChaosScore = 1;
                RoomObjectManager.Instance?.UpdateChaosScore();
            }
        }
        else
        {
            if (isMoving)
            {
                OnStoppedMoving?.Invoke();
                isMoving = false;
                EvaluateChaosScore();
            }
        }
    }

    public void EvaluateChaosScore()
    {
        TouchingIllegalArea = false;

        AreaComponent area = null;

        /// First determine if any touching area is incorrect
            for (int i = 0, c = TouchingAreas.Count; i < c; i++)
            {
                area = TouchingAreas[i];
                
                // Destroyed entries are removed and the scan restarts, since the removal shifts
                // indices past the cached count.
                if (area == null)
                {
                    TouchingAreas.RemoveAt(i);
                    EvaluateChaosScore();
                    return;
                }
                
                bool validArea = false;
                
                // An area is valid if any of its OrderAreas is allowed; an area with no OrderAreas
                // always counts as illegal.
                for (int j = 0, d = area.OrderAreas.Length; j < d; j++)
                {
                    if (validOrderAreas.Contains(area.OrderAreas[j]))
                    {
                        validArea = true;
                        break;
                    }
                }

                if (validArea == false)
                {
                    TouchingIllegalArea = true;
                }

                if (TouchingIllegalArea)
                {
                    break;
                }
            }

        /// Secondly since we aren't inside any invalid area, we check if any touching object is touching an area which is illegal.
            if (TouchingIllegalArea == false && TouchingAreas.Count == 0)
            {
                for (int i = 0, c = TouchingObjects.Count; i < c; i++)
                {
                    if (TouchingObjects[i] == null)
                    {
                        TouchingObjects.RemoveAt(i);
                        EvaluateChaosScore();
                        return;
                    }

                    TouchingIllegalArea = TouchingObjects[i].TouchingIllegalArea;
                    if (TouchingIllegalArea)
                    {
                        break;
                    }
                }
            }

        /// Lastly we want to easily authorise if this object is touching an illegal area or isnt.
            if (TouchingIllegalArea)
            {
                currentChaosScore = 1;
            }
            else
            {
                currentChaosScore = 0;
            }
            
            RoomObjectManager.Instance?.UpdateChaosScore();

            // Destroy triggers OnDisable, which deregisters the object with its score already 0.
            if (TouchingIllegalArea == false && TouchingAreas.Count > 0 && deleteWhenInCorrectArea)
            {
                Destroy(this.gameObject);
            }
    }
}
