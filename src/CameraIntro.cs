/*
 * Places the camera at PlayerFollow's offset position and rotation on enable, then disables itself
 * and reports the camera intro finished to BattleManager. Update orbits the camera by speed
 * degrees per second and clips the final step at 180 degrees; for example, with progress at 178
 * and a step of 5, only 2 degrees are turned.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
	private Vector3 center;
	private Vector3 axis;
	private float progress = 0;

	public float speed;

	private void OnEnable()
	{
		PlayerFollow pf = GetComponent<PlayerFollow>();
		transform.position = pf.offsetPos;
		transform.rotation = Quaternion.Euler(pf.offsetRot);
		enabled = false;
		BattleManager.Instance.FinishIntroCamera();
	}

	void Update()
	{
		float toMove = speed * Time.deltaTime;
		progress += toMove;
		if (progress > 180f)
		{
			toMove -= progress - 180f;
			transform.RotateAround(center, axis, toMove);
			enabled = false;
			BattleManager.Instance.FinishIntroCamera();
		}
		else
		{
			transform.RotateAround(center, axis, toMove);
		}
		
	}
}
