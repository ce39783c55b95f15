/*
 * First-launch fighter picker. Start shows character 0 on location 0, and the arrows store a
 * target index and activate the blinker. ShowNewFighter then applies the stored index to the
 * shared display state. Accepting owns and selects the displayed fighter, saves it under
 * "FirstChoise" and opens the fighters screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFirstLaunch : MonoBehaviour {
	public GameObject fighterName;
	public GameObject buttonAccept;
	public GameObject blinker;

	Text txtName;
	int newFighterIndex;

	void Start () 
	{
		fighterName.SetActive (true);
		buttonAccept.SetActive (true);

		FightersManager.Instance.displayedSkin = 0;
		FightersManager.Instance.displayedFighter = 0;

		LocationsManager.Instance.displayedLocation = 0;
		LocationsManager.Instance.SwitchToDisplayed ();

		// The Text is looked up once and reused by ShowNewFighter.
		if (txtName == null) 
		{
			txtName = fighterName.GetComponentInChildren<Text> ();
		}

		txtName.text = AFConfigData.config.characters [0].myName.ToString ();
	}
	
	public void ShowNewFighter () 
	{
		FightersManager.Instance.displayedSkin = 0;
		FightersManager.Instance.displayedFighter = newFighterIndex;

		LocationsManager.Instance.displayedLocation = 0;
		LocationsManager.Instance.SwitchToDisplayed ();
		
		txtName.text = AFConfigData.config.characters [FightersManager.Instance.displayedFighter].myName.ToString ();
	}
	
	public void PrevFighter () 
	{
		// Input is ignored while the blinker is active.
		if (blinker.activeSelf) return;

		// Only the target is stored, wrapping from 0 to the last index; the display changes in
		// ShowNewFighter.
		newFighterIndex = FightersManager.Instance.displayedFighter - 1;
		if (newFighterIndex < 0) newFighterIndex = AFConfigData.config.characters.Count - 1;

		blinker.SetActive (true);
	}
	
	public void NextFighter () 
	{
		if (blinker.activeSelf) return;

		newFighterIndex = FightersManager.Instance.displayedFighter + 1;
		// Past the last character the index wraps back to 0.
		if (newFighterIndex >= AFConfigData.config.characters.Count) newFighterIndex = 0;
		
		blinker.SetActive (true);
	}
	
	public void AcceptFighter () 
	{
		if (blinker.activeSelf) return;

		var index = FightersManager.Instance.displayedFighter;
		FightersManager.Instance.selectedFighter = index;
		FightersManager.Instance.OwnFighter(index);

		// PlayerPrefs is saved right away so the first choice is written before the screen
		// changes.
		PlayerPrefs.SetInt ("FirstChoise", index);
		PlayerPrefs.Save ();

        MainManager.Instance.GoToScreen (MainManager.Instance.screenFighters);
	}

}
