/*
 * Component that takes the intro-emotion flag from a fighter's data when it is initialised.
 */
using UnityEngine;

public class AFMoveOverride : MonoBehaviour
{
	public bool hasIntroEmotion;

	public void Init(AFCharacterData data, bool inMenu)
	{
		hasIntroEmotion = data.hasIntroEmotion;
	}
}
