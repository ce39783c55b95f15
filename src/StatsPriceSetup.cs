/*
 * Serializable record that pairs a stat name with two integers, start_price and per_level.
 */
using UnityEngine;

[System.Serializable]
public class StatsPriceSetup
{
	public string name;
	public int start_price;
	public int per_level;
}
