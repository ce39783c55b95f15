/*
 * Fighter selection screen with three tabs: fighters, stats and skins. It reads and writes the
 * shared FightersManager state, where displayedFighter and displayedSkin are what is being browsed
 * and selectedFighter is the chosen one. It spends MainManager money and persists chosen skins,
 * owned skins and stat levels in PlayerPrefs. Awake decides which tabs exist and restores the
 * remembered skin per fighter, and Start opens the first visible tab. Every tab click resets the
 * browsed fighter and skin to the selected ones before switching panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ScreenFighterSelect : MonoBehaviour
{
	/// <summary>
	/// Grey semi-transparent tint marks the active tab, while inactive tabs are set to white.
	/// </summary>
	readonly Color transparent = new Color32(170,170,170,170);

	//TopLine
	public Text money;

	//Tabs
	public GameObject areaFighters;
	public GameObject areaStats;
	public GameObject areaSkins;
	public Image      tabFighters;
	public Image      tabStats;
	public Image      tabSkins;

	public GameObject noMoneyPanel;

	//Fighters Area
	[Header("Fighters Area")]
	public GameObject fighterSelected;
	public GameObject btnSelectFighter;
	public GameObject groupHireFighter;
	public Text       txtCostFighter;
	public Text       txtFightersName1;
	public StatsView  demoStats;

	//Skills Area
	[Header("Skills Area")]
	public Text      txtFightersName2;
	public StatsView customizableStats;

	//Skins Area
	[Header("Skins Area")]
	public Text      skinName;
	public Text      skinPrice;
	public GameObject skinSelected;
	public GameObject btnSelectSkin;
	public GameObject groupBuySkin;
	
	/// <summary>
	/// Skin entries shared from FightersManager, matched to a fighter by codeNameFighter and to a
	/// skin by skinIndex.
	/// </summary>
	private SkinsDataSetup[] skinsData;
	private bool needTabFighters;
	private bool needTabSkins;
	/// <summary>
	/// Remembered skin index per character index, filled from "SelectedSkinFor_i" and updated by
	/// SelectDisplayedSkin.
	/// </summary>
	private int[] lastSelectedSkins;
	private bool isAdsVersion;
	/// <summary>
	/// Money text from the previous frame, which lets Update detect a change in money.
	/// </summary>
	private string oldMoneyText;
	
	/// <summary>
	/// Event labels, where position i names the stat upgraded by UpgradeStat(i).
	/// </summary>
	private readonly string[] statNames = new string[] {"Health","Regeneration","Endurance","Weapon","Armor","Crit Chance","Bleed"};
	
	void Awake ()
	{
		// The lone playable fighter is owned at once if its slot is still null, so the stats tab
		// has an owned fighter to show.
		if (AFConfigData.config.characters.Count(c => c.isPlayable) == 1) //if there's one playable fighter, we don't need Fighters panel
		{
			needTabFighters = false;
			var idFighter = AFConfigData.config.characters.IndexOf (AFConfigData.config.characters.First (c => c.isPlayable));
			if (AFConfigData.config.ownedCharacters [idFighter] == null) 
			{
				FightersManager.Instance.OwnFighter(idFighter);
			}
		}
		else
		{
			needTabFighters = true;
		}
		
		needTabSkins = AFConfigData.config.playerMightUseSkins;
		
		skinsData = FightersManager.Instance.skinsData;
		
		tabFighters.gameObject.SetActive(needTabFighters);
		tabSkins.gameObject.SetActive(needTabSkins);
		
		lastSelectedSkins = new int[AFConfigData.config.characters.Count];
		for (int i = 0; i < AFConfigData.config.characters.Count; i++) 
		{
			// GetInt returns 0 for a missing key, so a fighter without a saved choice starts on
			// base skin 0.
			lastSelectedSkins[i] = PlayerPrefs.GetInt("SelectedSkinFor_" + i);
		}
		
		// select fighter if we don't have it
		if (FightersManager.Instance.selectedFighter == 0) 
		{
			// select first owned fighter
			FightersManager.Instance.selectedFighter = AFConfigData.config.ownedCharacters.TakeWhile(f => !f).Count();
		}
		
		// When selectedFighter was 0 it has just become the count of leading unowned slots; for
		// example, two unowned slots followed by an owned one give 2. Browsing then starts from
		// that fighter with its remembered skin.
		FightersManager.Instance.displayedSkin = lastSelectedSkins[FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		
		isAdsVersion = true;
	}
	
	// Use this for initialization
	void Start () 
	{
		// The money text is set once here and then refreshed every frame by Update.
		money.text = MainManager.Instance.money.ToString ();
		if (needTabFighters) 
		{
			TogglePanelFighters ();
		}
		else
		{
			TogglePanelStats ();
		}
		
	}
	
	void Update()
	{
        // Stats are redrawn only when the money text changes, because upgrade costs and the
        // enough-money flags depend on the balance.
        oldMoneyText = money.text;
        money.text = MainManager.Instance.money.ToString();


        if(oldMoneyText != money.text)
        {
			if (areaFighters.activeSelf) 
			{
				demoStats.DisplayStats (FightersManager.Instance.displayedFighter);
			}
			else if (areaStats.activeSelf)
			{
				customizableStats.DisplayStats (FightersManager.Instance.displayedFighter);
			}
        }
	}
	
	//====Tabs==================
	
	private void TogglePanelFighters()
	{
		MainManager.Instance.CamMoveToSelectFighter1();

		areaFighters.SetActive (true);
		areaStats.SetActive    (false);
		areaSkins.SetActive    (false);
		
		tabFighters.color = transparent;
		tabStats.color 	  = Color.white;
		tabSkins.color 	  = Color.white;
		
		// Tab clicks have already set displayed to selected, so this call resets the marker and
		// buttons to the selected state.
		SelectDisplayedFighter();
		demoStats.DisplayStats (FightersManager.Instance.displayedFighter);
		txtFightersName1.text = AFConfigData.config.characters [FightersManager.Instance.displayedFighter].myName;
	}
	
	private void TogglePanelStats()
	{
		MainManager.Instance.CamMoveToSelectFighter2();
		
		areaFighters.SetActive (false);
		areaStats.SetActive 	(true);
		areaSkins.SetActive 	(false);
		
		tabFighters.color = Color.white;
		tabStats.color = transparent;
		tabSkins.color = Color.white;
		
		customizableStats.DisplayStats (FightersManager.Instance.displayedFighter);
		txtFightersName2.text = AFConfigData.config.characters [FightersManager.Instance.displayedFighter].myName;
	}
	
	private void TogglePanelSkins()
	{
		MainManager.Instance.CamMoveToSelectFighter3();

		areaFighters.SetActive (false);
		areaStats.SetActive	   (false);
		areaSkins.SetActive	   (true);
		
		tabFighters.color = Color.white;
		tabStats.color = Color.white;
		tabSkins.color = transparent;
		
		// SelectDisplayedSkin copies displayedSkin into lastSelectedSkins, so the name lookup
		// below finds that skin; First throws if no entry matches.
		SelectDisplayedSkin();
		
		skinName.text = skinsData.First(s => s.codeNameFighter == AFConfigData.config.characters [FightersManager.Instance.displayedFighter].codeName 
		                    && s.skinIndex == lastSelectedSkins [FightersManager.Instance.displayedFighter]).name;
	}
	
	/// <summary>
	/// Anything browsed but not chosen is discarded, and the view returns to the selected fighter
	/// and its remembered skin.
	/// </summary>
	public void OnTabFightersClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins [FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelFighters();
	}
	
	public void OnTabStatsClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins [FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelStats();
	}
	
	public void OnTabSkinsClick()
	{
		FightersManager.Instance.displayedSkin = lastSelectedSkins [FightersManager.Instance.selectedFighter];
		FightersManager.Instance.displayedFighter = FightersManager.Instance.selectedFighter;
		TogglePanelSkins();
	}

	//====Fighters==============

	private void DisplayFighter()
	{
		// Shows one of three states: the selected marker, a select button for an owned but
		// unselected fighter, or the hire group with the price for an unowned one.
		txtFightersName1.text = AFConfigData.config.characters [FightersManager.Instance.displayedFighter].myName.ToString ();
		demoStats.DisplayStats   (FightersManager.Instance.displayedFighter);
		
		fighterSelected.SetActive  (FightersManager.Instance.displayedFighter == FightersManager.Instance.selectedFighter);
		btnSelectFighter.SetActive (FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter 
		                            && AFConfigData.config.ownedCharacters[FightersManager.Instance.displayedFighter] != null);
		bool hire = FightersManager.Instance.displayedFighter != FightersManager.Instance.selectedFighter 
			&& AFConfigData.config.ownedCharacters[FightersManager.Instance.displayedFighter] == null;
		groupHireFighter.SetActive (hire);
		
		txtCostFighter.text = AFConfigData.config.characters [FightersManager.Instance.displayedFighter].price.ToString ();
	}
	
	/// <summary>
	/// Steps back with wrap-around; with 5 characters, index 0 goes to 4. Non-playable entries are
	/// skipped, so the loop needs at least one playable character to stop.
	/// </summary>
	public void PrevFighter ()
	{
		// find previous playable fighter
		do {
			var newIndex = FightersManager.Instance.displayedFighter - 1;
			newIndex = newIndex < 0 ? AFConfigData.config.characters.Count - 1 : newIndex;
			FightersManager.Instance.displayedSkin = lastSelectedSkins [newIndex];
			FightersManager.Instance.displayedFighter = newIndex;
		} while (!AFConfigData.config.characters [FightersManager.Instance.displayedFighter].isPlayable);

		DisplayFighter ();
	}
	
	/// <summary>
	/// Steps forward with wrap-around; with 5 characters, index 4 goes to 0. Non-playable entries
	/// are skipped as in PrevFighter.
	/// </summary>
	public void NextFighter ()
	{
		// find next playable fighter
		do {
			var newIndex = FightersManager.Instance.displayedFighter + 1;
			newIndex = newIndex >= AFConfigData.config.characters.Count ? 0 : newIndex;
			FightersManager.Instance.displayedSkin = lastSelectedSkins [newIndex];
			FightersManager.Instance.displayedFighter = newIndex;
		} while (!AFConfigData.config.characters [FightersManager.Instance.displayedFighter].isPlayable);

		DisplayFighter();
	}
	
	public void SelectDisplayedFighter()
	{
		// Ownership is not checked here, so the buttons are set straight to the selected state.
		FightersManager.Instance.selectedFighter = FightersManager.Instance.displayedFighter;
		
		fighterSelected.SetActive   (true);
		btnSelectFighter.SetActive  (false);
		groupHireFighter.SetActive  (false);
	}
	
	/// <summary>
	/// The steps run in this order: money check, purchase event, "buyitem" ad call, deduction,
	/// ownership, then selection. A shortfall stops before anything is logged or spent.
	/// </summary>
	public void OnHireBtnPress () 
	{
		if (MainManager.Instance.money < AFConfigData.config.characters [FightersManager.Instance.displayedFighter].price) 
		{
			TryShowNoMoney();
			return;
		}
		
		
		
		LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName);
		
		GBNHZshow.Show ("buyitem");
		
		
		
		MainManager.Instance.money -= AFConfigData.config.characters [FightersManager.Instance.displayedFighter].price;
		FightersManager.Instance.OwnFighter(FightersManager.Instance.displayedFighter);

		SelectDisplayedFighter();
	}

	//====Skins=================

	public void DisplaySkin()
	{
		FightersManager.Instance.displayedFighter = FightersManager.Instance.displayedFighter;
		// Name and price come from the displayed fighter's entry whose skinIndex equals
		// displayedSkin.
		var cSkins = skinsData.Where(s => s.codeNameFighter == AFConfigData.config.characters [FightersManager.Instance.displayedFighter].codeName);
		
		skinName.text = cSkins.First(s => s.skinIndex == FightersManager.Instance.displayedSkin).name;
		skinPrice.text = cSkins.First(s => s.skinIndex == FightersManager.Instance.displayedSkin).price.ToString();


		// Skin 0 is the base skin and counts as owned. Other skins are owned when
		// "OwnedSkinFor_{fighter}_N_{skin}" holds 1.
		bool owned = FightersManager.Instance.displayedSkin == 0 || PlayerPrefs.GetInt ("OwnedSkinFor_" + FightersManager.Instance.displayedFighter + "_N_" + FightersManager.Instance.displayedSkin, 0) == 1;

		skinSelected.SetActive 	(FightersManager.Instance.displayedSkin == lastSelectedSkins [FightersManager.Instance.displayedFighter]);
		
		// The remembered skin shows only the selected marker. An owned skin shows the select
		// button, and an unowned one shows the buy group.
		btnSelectSkin.SetActive (FightersManager.Instance.displayedSkin == lastSelectedSkins [FightersManager.Instance.displayedFighter] ? false : owned);
		
		groupBuySkin.SetActive 	(FightersManager.Instance.displayedSkin != lastSelectedSkins [FightersManager.Instance.displayedFighter] && !owned);
	}
	
	/// <summary>
	/// Indexes run from 0 to skins.Count inclusive, with the base skin plus one per entry. With 3
	/// skins, stepping back from 0 wraps to 3.
	/// </summary>
	public void PrevSkin ()
	{
		// count of skins on 1 more (to include base skin)
		var newIndex = FightersManager.Instance.displayedSkin - 1;
		newIndex = newIndex < 0 ? AFConfigData.config.characters[FightersManager.Instance.displayedFighter].skins.Count : newIndex;
		FightersManager.Instance.displayedSkin = newIndex;
		DisplaySkin();
	}
	
	/// <summary>
	/// With 3 skins, index 3 wraps to 0, because only values above Count wrap.
	/// </summary>
	public void NextSkin ()
	{
		// count of skins on 1 more (to include base skin)
		var newIndex = FightersManager.Instance.displayedSkin + 1;
		newIndex = newIndex > AFConfigData.config.characters[FightersManager.Instance.displayedFighter].skins.Count ? 0 : newIndex;
		FightersManager.Instance.displayedSkin = newIndex;
		DisplaySkin();
	}
	
	/// <summary>
	/// The choice is written both to the array and to PlayerPrefs, so the next Awake restores it.
	/// </summary>
	public void SelectDisplayedSkin()
	{
		lastSelectedSkins [FightersManager.Instance.displayedFighter] = FightersManager.Instance.displayedSkin;
		PlayerPrefs.SetInt ("SelectedSkinFor_" + FightersManager.Instance.displayedFighter, FightersManager.Instance.displayedSkin);
		
		skinSelected.SetActive 	(true);
		btnSelectSkin.SetActive (false);
		groupBuySkin.SetActive 	(false);
	}

	/// <summary>
	/// The price comes from the same lookup as DisplaySkin. Ownership is stored before the skin is
	/// selected.
	/// </summary>
	public void OnBuySkinBtnPress () 
	{
		var skinCost = skinsData.Where(s => s.codeNameFighter == AFConfigData.config.characters [FightersManager.Instance.displayedFighter].codeName)
		                .First(s => s.skinIndex == FightersManager.Instance.displayedSkin).price;
		
		if (MainManager.Instance.money < skinCost) 
		{
			TryShowNoMoney();
			return;
		}

		var skinName = skinsData.Where(s => s.codeNameFighter == AFConfigData.config.characters [FightersManager.Instance.displayedFighter].codeName)
		                .First(s => s.skinIndex == FightersManager.Instance.displayedSkin).name;
		LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", skinName + " (Skin for " + AFConfigData.config.characters[FightersManager.Instance.displayedFighter].myName + ")");
		GBNHZshow.Show ("buyitem");
		
		MainManager.Instance.money -= skinCost;
		PlayerPrefs.SetInt ("OwnedSkinFor_" + FightersManager.Instance.displayedFighter + "_N_" + FightersManager.Instance.displayedSkin, 1);

		SelectDisplayedSkin();
	}

	//====Stats=================
	
	
	
	public void UpgradeStat (int index)
	{
		// This relies on the enoughMoney flag set by the last DisplayStats on customizableStats,
		// not on a fresh money check.
		if (!customizableStats.statsArray [index].enoughMoney) 
		{

			TryShowNoMoney();
			return;
		}
		
		
		GBNHZshow.Show ("upgrade");
		
		var fighter = AFConfigData.config.ownedCharacters [FightersManager.Instance.selectedFighter];
		// Pays the cost for the current level, then raises it; for example, level 3 pays
		// statCosts[index][3] and becomes 4. The upgrade always applies to selectedFighter.
		MainManager.Instance.money -= FightersManager.Instance.statCosts [index] [fighter.myStats [index]];
		fighter.myStats [index]++;

		// events:
		LANRIDORFlurry.Instance.pSetEventNameKeyVal("Upgrade", statNames[index], fighter.myStats [index].ToString());
		// The whole myStats value is cast to int and stored under "Fighter_{n}_stats".
		PlayerPrefs.SetInt ("Fighter_" + (FightersManager.Instance.selectedFighter).ToString () + "_stats", (int) fighter.myStats);
	}
	
	//====Navigation============
	
	public void BackToMM () 
	{
		LANRIDORFlurry.Instance.pSetEventStr("Close Shop");
		
		MainManager.Instance.GoToScreen(MainManager.Instance.screenMM);
	}
	
	public void ToSelectLocation ()
	{
		LANRIDORFlurry.Instance.pSetEventKeyVal("Player Selected", AFConfigData.config.characters[FightersManager.Instance.selectedFighter].myName);
		
		// Hands the selected fighter's remembered skin to MainManager before moving to the
		// locations screen.
		MainManager.Instance.idSkinP1 = lastSelectedSkins [FightersManager.Instance.selectedFighter];
		MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
	}
	
	//====ADs===================
	
	void TryShowNoMoney()
	{
		// The panel appears only when ads are enabled and the "reward1" rate is positive;
		// otherwise a shortfall does nothing visible.
		if (GBNHZinit.IsAdsEnabled () && GBNHZinit.GetRate ("reward1") > 0) 
		{
			noMoneyPanel.SetActive (true);
		}
	}
}
