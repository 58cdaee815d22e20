/*
 * Moves a first-person body from input axes and keeps one shared instance in Instance. FixedUpdate
 * sets the rigidbody velocity from the move axes, turned by the head's yaw. LateUpdate turns two
 * holder transforms from the rotate axes, clamps the pitch, then places the head above the body
 * with the pitch holder's world rotation. UseInput gates both.
 */
using UnityEngine;

public class Player_Controller : MonoBehaviour
{
	public static Player_Controller Instance;

	[SerializeField] private Transform ownTransform;
	[SerializeField] private Rigidbody ownRigidbody;
	[SerializeField] private Transform headTransform;
	
	[SerializeField] private Transform rotationHolderY;
	[SerializeField] private Transform rotationHolderX;

	[SerializeField] private float moveSpeed = 5;
	[SerializeField] private float rotationSpeed = 5;
	[SerializeField] private float cameraHeightOffset = 0.8f;
	[SerializeField] private Vector2 VerticalRotationLimits = new Vector2(-50, 50);
	
	[SerializeField] private Rigidbody heldObject;

	[SerializeField] public float MaxDistanceUntilDrop = 2;
	[SerializeField] public float DropSpeed = 5;

	public bool UseInput = true;
	
	string gamepadRotateHorizontal = "RotateHorizontalMac";
	string gamepadRotateVertical = "RotateVerticalMac";
	
	

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// Any later duplicate destroys its own game object, so the first instance stays in
			// Instance.
			Destroy(gameObject);
		}
	}

	private void FixedUpdate()
	{
		if(UseInput)
		{
			Vector3 facingDirection = headTransform.eulerAngles;
			facingDirection.x = 0;
			facingDirection.z = 0;
			Vector3 moveInput = new Vector3(Input.GetAxis("MoveHorizontal"), 0, Input.GetAxis("MoveVertical"));
			// Velocity is replaced each physics step rather than added to, and its vertical part
			// comes out zero.
			ownRigidbody.velocity = Quaternion.Euler(facingDirection) * (moveInput * moveSpeed);
			
		}
	}

	private void LateUpdate()
	{
		if(UseInput)
		{
			Vector3 upDownInput = new Vector3(-Input.GetAxis(gamepadRotateVertical), 0, 0) + new Vector3(-Input.GetAxis("RotateVertical"), 0, 0);
			Vector3 rotationInput = new Vector3(0, Input.GetAxis(gamepadRotateHorizontal), 0) + new Vector3(0, Input.GetAxis("RotateHorizontal"), 0);
			
			// The summed input's squared length must exceed 0.09, so inputs of 0.2 and 0.2 give
			// 0.08 and turn nothing.
			if((upDownInput + rotationInput).sqrMagnitude > 0.3f * 0.3f)
			{
				upDownInput *= rotationSpeed * Time.deltaTime;
				rotationInput *= rotationSpeed * Time.deltaTime;
			
				rotationHolderY.localRotation = Quaternion.Euler(rotationInput) * rotationHolderY.localRotation;
				rotationHolderX.localRotation = Quaternion.Euler(upDownInput) * rotationHolderX.localRotation;

				Vector3 newRotation = rotationHolderX.localEulerAngles;
				newRotation.x = newRotation.x % 360;
				// Local x comes back in 0 to 360. Here 300 becomes -60, so the default limits
				// clamp it to -50.
				if (newRotation.x > 180)
				{
					newRotation.x -= 360;
				}
				newRotation.x = Mathf.Clamp(newRotation.x, VerticalRotationLimits.x, VerticalRotationLimits.y);

				rotationHolderX.localEulerAngles = newRotation;
			}

			// This runs even inside the dead zone, so the head follows the body every frame.
			headTransform.SetPositionAndRotation(ownTransform.position + Vector3.up * cameraHeightOffset, rotationHolderX.rotation);
		}
	}

	public void ToggleInput(bool enable)
	{
		this.UseInput = enable;
	}
}
