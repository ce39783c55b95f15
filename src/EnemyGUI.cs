/*
 * Shows the one stance icon that matches the given stance and hides the other two; None hides all
 * three.
 */
using UnityEngine;

public class EnemyGUI : MonoBehaviour
{
	public GameObject imgStanceUpper;
	public GameObject imgStanceNormal;
	public GameObject imgStanceLower;

	public void ShowStance(StanceType stance)
	{
		imgStanceUpper.SetActive(stance == StanceType.Upper);
		imgStanceNormal.SetActive(stance == StanceType.Normal);
		imgStanceLower.SetActive(stance == StanceType.Lower);
	}
}
