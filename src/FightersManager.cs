/*
 * Holds fighter shop and battle-setup state for the menu. The Parse methods copy setup arrays into
 * the AFConfigData templates and into a price table, and ParseFightersDataSetup rebuilds
 * ownedCharacters from PlayerPrefs, so it must run before OwnFighter, GetPlayerStats or
 * GetRecommendedEnemyDifficulty index that array. MakeEnemy copies a template as the opponent and
 * must come before SetEnemyDifficulty and GetEnemyStats. Setting displayedFighter passes the
 * fighter and the current displayedSkin to MenuFighters.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class FightersDataSetup
{
    public string codeName;
    public string name;
    public int price;
    public string startStatsCode;
}

[System.Serializable]
public class FightersDescriptionSetup
{
    public string name;
    public string description;
}

[System.Serializable]
public class SkinsDataSetup
{
    public string codeNameFighter;
    public int skinIndex;
    public string name;
    public bool overrideName;
    public int price;
}

public class FightersManager : MonoBehaviour{

	private static FightersManager _instance;

	/// <summary>
	/// The row is the stat, in the order health, regen, endurance, damage, defense, crit, bleed.
	/// The column is the level, 0 to 9.
	/// </summary>
	public int[][] statCosts;

    public SkinsDataSetup[] skinsData;

	private AFCharacterData enemyFighter;
	public int selectedFighter;
	public int displayedSkin;

	private int _displayedFighter;

	public static FightersManager Instance{
		get{

			if(_instance == null){
				_instance = FindObjectOfType<FightersManager>();
			}

			return _instance;
		}
	}

	public int displayedFighter{
		get{ return _displayedFighter; }
		// The value is stored first, then shown with whatever displayedSkin holds at that moment.
		set{
			_displayedFighter = value;

			MenuFighters.Instance.ShowFighter(value, displayedSkin);
		
		}	
	}

	/// <summary>
	/// Each row is linear, start_price + level * per_level, so a start of 100 and a step of 50 give
	/// 100, 150, … 550. First throws if any of the seven names is missing from source.
	/// </summary>
	public void ParseStatsPriceSetup(StatsPriceSetup[] source){
		statCosts = new int[7][];
		for(int i = 0; i < 7; i++){
			statCosts[i] = new int[10];
		}

		StatsPriceSetup stats = source.First(p=>p.name == "health");
		for(int i = 0; i < 10; i++){
			statCosts[0][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "regen");
		for(int i = 0; i < 10; i++){
			statCosts[1][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "endurance");
		for(int i = 0; i < 10; i++){
			statCosts[2][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "damage");
		for(int i = 0; i < 10; i++){
			statCosts[3][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "defense");
		for(int i = 0; i < 10; i++){
			statCosts[4][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "crit");
		for(int i = 0; i < 10; i++){
			statCosts[5][i] = stats.start_price + i * stats.per_level;
		}

		stats = source.First(p=>p.name == "bleed");
		for(int i = 0; i < 10; i++){
			statCosts[6][i] = stats.start_price + i * stats.per_level;
		}
	}

	public void ParseFightersDataSetup(FightersDataSetup[] source){
		AFConfigData.config.ownedCharacters = new AFCharacterData[AFConfigData.config.characters.Count()];
		for(int i = 0; i < AFConfigData.config.characters.Count(); i++){
			AFCharacterData characterDefault = AFConfigData.config.characters[i];
			// First throws when no setup entry has this template's codeName.
			FightersDataSetup info = source.First(p=>p.codeName == characterDefault.codeName);

			characterDefault.myName = info.name;
			characterDefault.myStats = info.startStatsCode;
			characterDefault.price = info.price;

			// Owned fighters are separate copies, so saved stats never touch the shared template.
			// Slots for unowned fighters stay null.
			if(PlayerPrefs.GetInt("Fighter_"+i+"_owned") == 1){
				AFConfigData.config.ownedCharacters[i] = Instantiate(AFConfigData.config.characters[i]);
			}

			if(AFConfigData.config.ownedCharacters[i] != null && PlayerPrefs.HasKey("Fighter_"+i+"_stats")){
				AFConfigData.config.ownedCharacters[i].myStats = PlayerPrefs.GetInt("Fighter_"+i+"_stats");
			}
		}
	}

    public void ParseSkinsSetup(SkinsDataSetup[] source){
        skinsData = source;
    }

	public void OwnFighter(int id){
		PlayerPrefs.SetInt("Fighter_"+id+"_owned", 1);
		PlayerPrefs.Save();

		AFConfigData.config.ownedCharacters[id] = Instantiate(AFConfigData.config.characters[id]);
	}

	public void MakeEnemy(int id){
		enemyFighter = Instantiate(AFConfigData.config.characters[id]);
		// Random.Range with ints excludes the upper bound, so with 3 skins the result is 0 to 3.
		displayedSkin = AFConfigData.config.enemyMightUseSkins ? Random.Range(0, AFConfigData.config.characters[id].skins.Count + 1) : 0;
		
		
		MainManager.Instance.idSkinAI = displayedSkin;
		MainManager.Instance.idFighterAI = id;

		// This is assigned last so that the setter's ShowFighter call uses the skin chosen above.
		displayedFighter = id;
	}

	public int GetRecommendedEnemyDifficulty(){
		// Integer division groups stat sums by sevens: sums 1 to 7 give 1, 8 to 14 give 2, and 15
		// gives 3.
		return (AFConfigData.config.ownedCharacters[selectedFighter].GetSumOfStats() - 1)/7 + 1;
	}

	public void SetEnemyDifficulty(int level){
		if(enemyFighter == null)
			return;

		MainManager.Instance.battleDifficulty = level;
		// This starts from the template's stats, found by codeName because enemyFighter is a copy,
		// so level 1 restores them and each further level adds one.
		enemyFighter.myStats = AFConfigData.config.characters.First(p=>p.codeName == enemyFighter.codeName).myStats + (level - 1);
	}

	public Stats GetPlayerStats(){
		return AFConfigData.config.ownedCharacters[selectedFighter].myStats;
	}

	public Stats GetEnemyStats(){
		return enemyFighter.myStats;
	}

}
