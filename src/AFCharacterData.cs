/*
 * Holds one fighter's settings as an asset: names, stats, price, whether it can be played or
 * fought, its model and skins, sounds, fight distance and camera placement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AFCharacterData : ScriptableObject
{
	public string codeName;
	public string myName;
	public Stats myStats;
	public int price;
	public bool isPlayable, isOpponentable;
	public GameObject modelPrefab;
	public List<GameObject> skins = new List<GameObject>();
	public AFCharacterSound soundSetup = new AFCharacterSound();
	public float fightDistance;
	public bool isOverrideFollow;
	public Vector3 camOffsetPos, camRotation;
	public bool hasIntroEmotion;

	public int GetSumOfStats()
	{
		// Converts the stats to an int array and adds its elements; for stats 3, 5 and 2 the sum
		// is 10.
		return ((int[])myStats).Sum();
	}
}
