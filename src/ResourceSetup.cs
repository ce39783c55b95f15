/*
 * Holds a named float value that Unity can serialize.
 */
using UnityEngine;

[System.Serializable ]
public class ResourceSetup
{
	public string name;
	public float value;
}
