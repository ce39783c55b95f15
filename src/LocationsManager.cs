/*
 * Tracks purchased locations and which one is shown. Awake loads ownership from PlayerPrefs and
 * instantiates each location prefab under this object. When locations are also scenes, it
 * additively loads every build scene from index 1, so location i maps to build index i + 1. The
 * Switch methods leave only one model active. displayedLocation is the one being viewed, and
 * SwitchToSelected resets it to selectedLocation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class LocationsPriceSetup{
	public string name;
	public int price;
}

[System.Serializable]
public class Location{
	public string name;
	public GameObject prefab;
	public GameObject model;
	public int price;
}

public class LocationsManager : MonoBehaviour {

	private static LocationsManager _instance;

	public static LocationsManager Instance{
		get{
			if(_instance == null)
				_instance = FindObjectOfType<LocationsManager>();

			return _instance;
		}
	}

	/// <summary>
	/// This is cached in Awake, and ParseLocationsPriceSetup reads it, so parsing must happen after
	/// Awake.
	/// </summary>
	AFConfigData config;

	public bool[] ownedLocations;
	public int selectedLocation, displayedLocation;

	void Awake () {
		config = AFConfigData.config;
		ownedLocations = new bool[config.locations.Count];
		for(int i = 0; i < ownedLocations.Length; i++){
			ownedLocations[i] = PlayerPrefs.GetInt("Location_"+i+"_owned", 0) == 1;
			config.locations[i].model = Instantiate(config.locations[i].prefab, transform, false);
		}
		if(AFConfigData.config.locationsAreAlsoScenes){
			for(int i = 1; i < SceneManager.sceneCountInBuildSettings; i++){
				SceneManager.LoadSceneAsync(SceneUtility.GetScenePathByBuildIndex(i), LoadSceneMode.Additive);
			}
		}

		// This is set after the loop so a saved value cannot clear it, which leaves location 0
		// owned. It needs at least one location.
		ownedLocations[0] = true;
	}

	public void ParseLocationsPriceSetup(LocationsPriceSetup[] source){
		// Entries are matched by position, not by name, and a source longer than config.locations
		// throws.
		for(int i = 0; i < source.Length; i++){
			config.locations[i].name = source[i].name;
			config.locations[i].price = source[i].price;
		}
	}

	public void OwnDisplayed(){
		PlayerPrefs.SetInt("Location_"+displayedLocation+"_owned", 1);
		PlayerPrefs.Save();

		ownedLocations[displayedLocation] = true;
	}

	public void SwitchToDisplayed(){
		for(int i = 0; i < config.locations.Count; i++){
			if(config.locations[i].model != null)
				config.locations[i].model.SetActive(i == displayedLocation);
		}
		if(AFConfigData.config.locationsAreAlsoScenes)
            SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(displayedLocation + 1));
	}

	public void SwitchToSelected(){
		for(int i = 0; i < config.locations.Count; i++){
			if(config.locations[i].model != null)
				config.locations[i].model.SetActive(i == selectedLocation);
		}
		displayedLocation = selectedLocation;
        if(AFConfigData.config.locationsAreAlsoScenes)
            SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(displayedLocation + 1));
	}
	
}
