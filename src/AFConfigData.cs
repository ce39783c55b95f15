using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's config asset; it makes itself the shared config when loaded.
/// </summary>
public class AFConfigData : ScriptableObject
{
	public static AFConfigData config;

	public List<AFCharacterData> characters;
	public AFCharacterData[] ownedCharacters;
	public List<Location> locations;
	public bool locationsAreAlsoScenes, enemyMightUseSkins, playerMightUseSkins;

	void OnEnable()
	{
		config = this;
	}
}
