/*
 * Fills an array of stat widgets for one fighter. For an owned fighter it shows each level with
 * its next upgrade cost, or "MAX" at level 10, and sets whether money covers that cost. For an
 * unowned fighter it shows only the base levels from config.
 */
using UnityEngine;

public class StatsView : MonoBehaviour 
{
	public Sprite filled;
	public Sprite empty;
	
	public OneStatView[] statsArray;
	
	public void DisplayStats (int idFighter) 
	{
        if (AFConfigData.config.ownedCharacters [idFighter] != null) 
        {
            var fighter = AFConfigData.config.ownedCharacters [idFighter];
            // statsArray must be no longer than myStats, because index i is read from both.
            for (int i = 0; i < statsArray.Length; i++) 
            {
                statsArray [i].SetStatView (fighter.myStats [i]);
                // Level 10 is the cap: statCosts is read only below it, so the costs need 10
                // entries per stat.
                if (fighter.myStats [i] < 10) 
                {
                    statsArray [i].SetUpgradeCostText (FightersManager.Instance.statCosts [i] [fighter.myStats [i]].ToString ());
                } 
                else 
                {
                    statsArray [i].SetUpgradeCostText ("MAX");
                }

                // Affordable means below the cap and cost not above money; for example, a cost of
                // 50 with 50 money counts as affordable.
                statsArray [i].SetEnoughMoneyStatus ((fighter.myStats [i] < 10) && !(FightersManager.Instance.statCosts [i] [fighter.myStats [i]] > MainManager.Instance.money));
            }
        } 
        else 
        {
            var fighter = AFConfigData.config.characters [idFighter];
            for (int i = 0; i < statsArray.Length; i++) 
            {
                statsArray [i].SetStatView (fighter.myStats [i]);
            }
        }
	}

	void Start ()
	{
	}

	void Update ()
	{
	}
}
