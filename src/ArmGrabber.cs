/*
 * Lets one arm pick up, carry and throw RoomObjects that are inside its trigger volume. The
 * trigger callbacks keep a list of candidates, each found by walking up from the touched collider
 * to the first transform with a RoomObject. Update reads a button or a gamepad axis and either
 * picks up the first free candidate or throws the held one. FixedUpdate then drags the held
 * object's rigidbody toward the hand on each physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmGrabber : MonoBehaviour
{
    [SerializeField]
    private Player_Controller playerController;
    [SerializeField]
    private Transform handPosition;
    [SerializeField]
    private bool isRightArm;
    private bool isGrabbing;
    [SerializeField]
    private string inputString = "PickupRight";
    private string inputStringAxis = "";

    /// <summary>
    /// Holds one entry per collider that entered. A RoomObject with several colliders can appear
    /// more than once, and each exit removes one entry.
    /// </summary>
    private List<RoomObject> possiblePickupBodies = new List<RoomObject>(8);
    private RoomObject grabbedObject;

    /// <summary>
    /// Set when the current grab came from the analog axis, so that easing the axis back releases
    /// the object.
    /// </summary>
    private bool grabbedWithController = false;

    private void Awake()
    {
        if (isRightArm)
        {
            inputStringAxis = "GamepadGrabRightMac";
        }
        else
        {
            inputStringAxis = "GamepadGrabLeftMac";
        }

    }

    private void OnTriggerEnter(Collider collider)
    {
        var currentTransform = collider.transform;
        var roomObject = currentTransform.GetComponent<RoomObject>();
        // Walks up the parents until a RoomObject turns up or the root has been passed, so
        // colliders on child objects still count.
        while (roomObject == null && currentTransform != null)
        {
            roomObject = currentTransform.GetComponent<RoomObject>();
            currentTransform = currentTransform.parent;
        }

        if (roomObject)
        {
            possiblePickupBodies.Add(roomObject);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        var currentTransform = collider.transform;
        var roomObject = currentTransform.GetComponent<RoomObject>();
        while (roomObject == null && currentTransform != null)
        {
            roomObject = currentTransform.GetComponent<RoomObject>();
            currentTransform = currentTransform.parent;
        }

        if (roomObject)
        {
            possiblePickupBodies.Remove(roomObject);
        }
    }

    private void Update()
    {
        if (Player_Controller.Instance.UseInput)
        {
            // Three cases share this branch. A button press toggles between grab and drop. The
            // axis above 0.5 with an empty hand grabs. The axis at or below 0.5 after a controller
            // grab drops. For example, pulling the trigger to 0.8 grabs and sets
            // grabbedWithController, and easing it to 0.2 throws.
            if (Input.GetButtonDown(inputString) || (Input.GetAxis(inputStringAxis) > 0.5f && grabbedObject == null) || (Input.GetAxis(inputStringAxis) <= 0.5f && grabbedWithController))
            {
                grabbedWithController = false;
                if (grabbedObject)
                {
                    // The throw adds a forward push of 2 × DropSpeed to four times the speed the
                    // object already has from being carried.
                    DropObject(transform.forward * 2f * playerController.DropSpeed + grabbedObject.OwnRigidbody.velocity * 4f);
                }
                else
                {
                    grabbedWithController = Input.GetAxis(inputStringAxis) > 0.5f;
                    PickupObject();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (grabbedObject != null)
        {
            // This is a proportional pull toward the hand: an object 0.3 units away gets a
            // velocity of 3 units per second toward it.
            var offset = handPosition.position - grabbedObject.OwnRigidbody.position;
            grabbedObject.OwnRigidbody.velocity = offset * 10f;
        }
    }

    private void PickupObject()
    {
        if (possiblePickupBodies.Count > 0)
        {
            // Takes the first candidate that no hand holds yet. If every candidate is held,
            // grabbedObject stays null.
            for (int i = 0, n = possiblePickupBodies.Count; i < n; i++)
            {
                grabbedObject = possiblePickupBodies[i];
                if (!grabbedObject.IsHeld)
                {
                    grabbedObject.GetPickedUp();
                    break;
                }
                else
                {
                    grabbedObject = null;
                }
            }
        }
    }

    /// <summary>
    /// Expects grabbedObject to be set. Update calls this only when it is.
    /// </summary>
    private void DropObject(Vector3 dropVelocity)
    {
        grabbedObject.OwnRigidbody.velocity = dropVelocity;
        grabbedObject.GetDropped();
        grabbedObject = null;
    }
}
