/*
 * Keeps this transform at the player's position plus a fixed offset and rotation, and eases in an
 * extra vertical offset over time.
 */
using UnityEngine;

public class PlayerFollow : MonoBehaviour
{
	public Transform player;
	public Vector3 offsetPos;
	public Vector3 offsetRot;
	public float transitionSpeed;
	[HideInInspector ]
	public float heightOffset;

	private float dynamicHeight;

	void OnEnable()
	{
		if (player == null)
		{
			enabled = false;
			return;
		}

		transform.position = player.position + offsetPos;
		transform.rotation = Quaternion.Euler (offsetRot);
	}

	void LateUpdate()
	{
		if (player == null)
		{
			enabled = false;
			return;
		}

		// Each frame closes part of the gap to heightOffset: at speed 5 and deltaTime 0.02, the
		// factor 0.1 moves it 10%.
		dynamicHeight = Mathf.Lerp (dynamicHeight, heightOffset, Time.deltaTime * transitionSpeed);

		transform.position = player.position + offsetPos + Vector3.up * dynamicHeight;
		transform.rotation = Quaternion.Euler (offsetRot);
	}
}
