/*
 * Location picker. LocationChange redraws the name, price, arrows and fight or buy state from
 * LocationsManager.displayedLocation, moves to that location and selects it when owned. The arrows
 * only shift the index and activate the blinker. Buying checks money, logs the purchase, calls the
 * "buyitem" ad, spends the price, marks ownership and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenLocations : MonoBehaviour {

    public Text money;
    public Text locationName;
    public GameObject btnPrev;
    public GameObject btnNext;
    public GameObject btnFight;
    public GameObject locationUnavailable;
    public Text locationPrice;
    
    public GameObject blinker;
    
    public GameObject noMoneyPanel;
    
    // Use this for initialization
    void Awake()
    {
        // The screen is filled in Awake, before Start sets the money text.
        LocationChange();
    }
  
    void Start () 
    {    
        money.text = MainManager.Instance.money.ToString();
    }
  
    void Update()
    {
		money.text = MainManager.Instance.money.ToString();
	}
  
    public void LocationChange () 
    {
        locationName.text = AFConfigData.config.locations [LocationsManager.Instance.displayedLocation].name;
        locationPrice.text = AFConfigData.config.locations [LocationsManager.Instance.displayedLocation].price.ToString ();
        // Hidden arrows at either end keep displayedLocation in range, since PrevLocation and
        // NextLocation do no bounds check; with 3 locations, index 2 hides Next.
        btnPrev.SetActive (LocationsManager.Instance.displayedLocation > 0);
        btnNext.SetActive (LocationsManager.Instance.displayedLocation + 1 < AFConfigData.config.locations.Count);

        var owned = LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation];
        locationUnavailable.SetActive (!owned);
        btnFight.SetActive (owned);

        LocationsManager.Instance.SwitchToDisplayed();
        
        // Only owned locations become selected, so browsing an unowned one keeps the last owned
        // selection.
        if (LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation]) 
        {
            LocationsManager.Instance.selectedLocation = LocationsManager.Instance.displayedLocation;
        }
    }
    
    public void PrevLocation () 
    {
        if (blinker.activeSelf) return;

        // The index changes at once, but the labels are redrawn only when LocationChange runs.
        LocationsManager.Instance.displayedLocation--;
        
        blinker.SetActive (true);
    }
    
    public void NextLocation () 
    {
        if (blinker.activeSelf) return;

        LocationsManager.Instance.displayedLocation++;
        
        blinker.SetActive (true);
    }
    
    public void BuyLocation () 
    {
        if (MainManager.Instance.money < AFConfigData.config.locations [LocationsManager.Instance.displayedLocation].price) 
        {
	        
            TryShowNoMoney();
            return;
        }
      
        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Location", LocationsManager.Instance.displayedLocation.ToString());
	
        GBNHZshow.Show ("buyitem");
	
        MainManager.Instance.money -= AFConfigData.config.locations [LocationsManager.Instance.displayedLocation].price;
        // LocationChange afterwards shows the fight button and selects the newly owned location.
        LocationsManager.Instance.OwnDisplayed();

        LocationChange ();
    }
    
    public void BackToFighters () 
    {
        // Navigation is blocked while the blinker is active.
        if (blinker.activeSelf) return;

        MainManager.Instance.GoToScreen(MainManager.Instance.screenFighters);
    }
    
    public void ToDifficulty () 
    {
        if (blinker.activeSelf) return;

        LANRIDORFlurry.Instance.pSetEventStr("Close Shop");

        MainManager.Instance.GoToScreen(MainManager.Instance.screenDifficulty);
    }
    
    
    void TryShowNoMoney()
    {
	    
        // No panel is shown unless ads are enabled and the "reward1" rate is positive.
        if (GBNHZinit.IsAdsEnabled () && GBNHZinit.GetRate ("reward1") > 0) 
        {
            noMoneyPanel.SetActive (true);
        }
    }
    
}
