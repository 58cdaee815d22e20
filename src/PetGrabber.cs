/*
 * Sends a grabbed object back onto the parent it started under. A grab unparents it and makes its
 * rigidbody dynamic. When the RoomObject reports it has stopped moving, its pose is recorded as
 * the start of the return. After 2 seconds lying still and not held, LateUpdate makes the
 * rigidbody kinematic and animates a hop back to the parent over jumpDuration. It then re-parents
 * the object with a zero local pose.
 */
using UnityEngine;

public class PetGrabber : MonoBehaviour
{
    private bool detached;
    private RoomObject roomObject;
    private bool layStill;
    private Transform parent;
    private float currentReturnTime;
    [SerializeField]
    private float jumpDuration = .8f;
    [SerializeField]
    private float jumpHeight = 2f;
    private float layingStillTime;
    [SerializeField]
    private AnimationCurve jumpCurve;

    private Vector3 startPosition;
    private Quaternion startRotation;

    private void Awake()
    {
        roomObject = GetComponent<RoomObject>();
        // The parent found at Awake is the home the object hops back to.
        parent = transform.parent;
    }

    private void OnEnable()
    {
        roomObject.OnBeingGrabbed += OnGettingGrabbed;
        roomObject.OnStoppedMoving += OnLayingStill;
    }
    private void OnDisable()
    {
        roomObject.OnBeingGrabbed -= OnGettingGrabbed;
        roomObject.OnStoppedMoving -= OnLayingStill;
    }

    private void OnGettingGrabbed()
    {
        // Unparenting lets physics move the object freely of the parent.
        transform.parent = null;
        GetComponent<Rigidbody>().isKinematic = false;
        detached = true;
        layStill = false;
    }

    private void OnLayingStill()
    {
        layingStillTime = 0f;
        currentReturnTime = 0f;
        layStill = true;
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    private void LateUpdate()
    {
        if (!roomObject.IsHeld && detached && layStill)
        {
            layingStillTime += Time.deltaTime;
            if (layingStillTime > 2f)
            {
                GetComponent<Rigidbody>().isKinematic = true;
                currentReturnTime += Time.deltaTime;
                // t runs from 0 to 1 over jumpDuration. With 0.8 seconds, 0.4 seconds in gives t =
                // 0.5: the object is halfway along the line, raised by jumpCurve(0.5) ×
                // jumpHeight, and halfway turned.
                float t = Mathf.Clamp01(currentReturnTime / jumpDuration);
                transform.position = Vector3.Lerp(startPosition, parent.position,
                    t) + (Vector3.up * jumpCurve.Evaluate(t) * jumpHeight);
                transform.rotation = Quaternion.Slerp(startRotation, parent.rotation, t);
            }

        }

        // currentReturnTime only grows during the return, so this fires when the hop finishes and
        // snaps the object onto the parent.
        if (currentReturnTime >= jumpDuration)
        {
            currentReturnTime = 0f;
            transform.parent = parent;
            transform.localRotation = Quaternion.identity;
            transform.localPosition = Vector3.zero;
            detached = false;
        }
    }
}
