/*
 * After each frame's updates, copies the player body's position and rotation onto this transform.
 */
using UnityEngine;

public class Player_HeadController : MonoBehaviour
{
	[SerializeField] public Transform ownTransform;
	[SerializeField] public Transform playerBody;
	
	public void LateUpdate()
	{
		ownTransform.SetPositionAndRotation(playerBody.position, playerBody.rotation);
	}
}
