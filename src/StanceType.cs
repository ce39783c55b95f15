/*
 * Fighter stance options, with None last.
 */
using UnityEngine;
using UnityEngine.UI;

public enum StanceType
{
	Normal,
	Lower,
	Upper,
	None
}
