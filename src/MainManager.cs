/*
 * Scene controller for the game flow. It switches between screens so that one stays active, swaps
 * menu and battle music, places the camera, and on entering battle builds both fighters and starts
 * the intro. Money is loaded from player preferences, set to a starting amount from the money
 * table when none was saved, and written back on every change. GoToProcess advances rounds, pays
 * out and unlocks difficulty at the end of a battle, or removes the fighters before a replay or a
 * return to the menu. ParseMoneySetup must run before any battle ends, since payouts read its
 * table.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Game flow: screens, money, battle start and end, camera points and music.
/// </summary>
public class MainManager : MonoBehaviour
{
	public enum GameProcess { Replay, GameToMenu, EndBattle, NextRound }

	private static MainManager _instance;
	public static MainManager Instance
	{
		get
		{
			// Looked up on first use and then cached; it stays null if no MainManager is in the
			// scene.
			if (_instance == null)
				_instance = FindObjectOfType<MainManager>();

			return _instance;
		}
	}

	public GameObject screenMM, screenFirstLaunch, screenFighters, screenLocations, screenDifficulty, screenBattleGUI, screenEndBattle;

	public Transform camPointMenu, camPointFighters, camPointStats, camPointSkins;
	public float camHeightUpper, camHeightNormal, camHeightLower;

	public bool playerWonBattle;
	public int battleDifficulty, currentRound, idFighterAI, idSkinAI, idSkinP1;

	private MoneySetup[] moneySetup;
	private int _money;

	/// <summary>
	/// The first-launch pick until ScreenFirstLaunch saves "FirstChoise", then the fighter shop.
	/// </summary>
	public GameObject screenFirst
	{
		get { return PlayerPrefs.HasKey("FirstChoise") ? screenFighters : screenFirstLaunch; }
	}

	public int money
	{
		get { return _money; }
		set
		{
			// Every change is saved at once, so the balance survives a quit.
			_money = value;
			PlayerPrefs.SetInt("Money", value);
			PlayerPrefs.Save();
		}
	}

	void Awake()
	{
		// Reads 0 when nothing is saved; ParseMoneySetup may then set the starting amount.
		_money = PlayerPrefs.GetInt("Money");
	}

	void Start()
	{
		// The fighter picked at first launch becomes the selected one, or 0 when none was picked.
		FightersManager.Instance.selectedFighter = PlayerPrefs.GetInt("FirstChoise", 0);
		LocationsManager.Instance.SwitchToSelected();
		GoToScreen(screenMM);
		GBNHZinit.AddOnLoadListener(ok => GBNHZshow.StartInterval("interval"));
	}

	public void ParseMoneySetup(MoneySetup[] source)
	{
		moneySetup = source;
		// Only when money was never saved, so an existing balance is not reset; First throws if
		// the table has no start_money entry.
		if (!PlayerPrefs.HasKey("Money"))
			money = moneySetup.First(p => p.name == "start_money").value;
	}

	public void RewardMoney(int amount)
	{
		money += amount;
	}

	public int EndBattleMoney()
	{
		// The key joins result and difficulty, so a win at difficulty 2 reads win_2.
		return moneySetup.First(p => p.name == (playerWonBattle ? "win_" : "lose_") + battleDifficulty).value;
	}

	public void GoToScreen(GameObject target)
	{
		// Checked before the screens are switched off, so it fires only when leaving the main menu
		// for the first screen.
		if (target == screenFirst && screenMM.activeSelf)
			GBNHZshow.Show("startgame");

		// Every screen is turned off and then the target turned on, so only the target ends up
		// active.
		foreach (GameObject screen in new[] { screenMM, screenFirstLaunch, screenFighters, screenLocations, screenDifficulty, screenBattleGUI, screenEndBattle })
			screen.SetActive(false);
		target.SetActive(true);

		bool battle = target == screenBattleGUI;
		// The other track is stopped, and this one starts only if it is not already playing, so
		// moving between menu screens does not restart the music.
		SoundManager.Instance.StopSound(battle ? SoundManager.Instance.musicMenu : SoundManager.Instance.musicGame);
		SoundManager.Instance.PlaySoundIfNotPlaying(battle ? SoundManager.Instance.musicGame : SoundManager.Instance.musicMenu);

		if (target == screenMM || target == screenFighters)
		{
			// The main menu and the shop show the selected fighter in its saved skin.
			int id = FightersManager.Instance.selectedFighter;
			// A fighter without a saved skin gets skin 0.
			FightersManager.Instance.displayedSkin = PlayerPrefs.GetInt("SelectedSkinFor_" + id);
			FightersManager.Instance.displayedFighter = id;
			if (target == screenMM)
				CamMoveTo(camPointMenu);
			else
				GBNHZshow.Show("shop");
		}
		else if (target == screenDifficulty)
		{
			var chars = AFConfigData.config.characters;
			// Indices of characters that may be opponents; one is picked at random, and with none
			// the indexing fails.
			var ids = Enumerable.Range(0, chars.Count).Where(i => chars[i].isOpponentable).ToArray();
			FightersManager.Instance.MakeEnemy(ids[Random.Range(0, ids.Length)]);
		}
		else if (battle)
		{
			MenuFighters.Instance.HideAll();
			LocationsManager.Instance.SwitchToSelected();
			// Fighters must exist before sound registration and the intro use them.
			CreateFighters();
			SoundManager.Instance.RegisterPlayerAndEnemy(PlayerData, EnemyData);
			// A new battle always starts at round 1.
			currentRound = 1;
			BattleManager.Instance.StartIntro(PlayerData.myName, EnemyData.myName);
		}
	}

	public void GoToProcess(GameProcess process)
	{
		switch (process)
		{
			case GameProcess.NextRound:
				RemoveFighters();
				CreateFighters();
				// The round number rises after the new fighters are made.
				currentRound++;
				BattleManager.Instance.NoIntroStart(PlayerData.myName, EnemyData.myName);
				break;

			case GameProcess.EndBattle:
				RewardMoney(EndBattleMoney());
				// A win at the highest unlocked level unlocks the next one.
				int max = PlayerPrefs.GetInt("MaxDifficulty", 1);
				// Winning at 3 while 3 is the highest unlocked level saves 4; a win at 2 changes
				// nothing.
				if (playerWonBattle && battleDifficulty == max)
				{
					PlayerPrefs.SetInt("MaxDifficulty", max + 1);
					PlayerPrefs.Save();
				}
				GBNHZshow.Show(playerWonBattle ? "win" : "lose");
				GoToScreen(screenEndBattle);
				break;

			case GameProcess.Replay:
			case GameProcess.GameToMenu:
				PauseManager pause = FindObjectOfType<PauseManager>();
				if (pause != null)
					pause.SetPause(false);
				// An alert still showing runs its handler as the battle screen goes off, while the fighters stand.
				screenBattleGUI.SetActive(false);
				// Normal time is restored, since pause could leave it stopped.
				Time.timeScale = 1;
				// The old fighters are removed before the battle screen makes new ones on Replay.
				RemoveFighters();
				GoToScreen(process == GameProcess.Replay ? screenBattleGUI : screenMM);
				break;
		}
	}

	AFCharacterData PlayerData
	{
		// The player is indexed into the owned characters, while the enemy is indexed into all
		// characters.
		get { return AFConfigData.config.ownedCharacters[FightersManager.Instance.selectedFighter]; }
	}

	AFCharacterData EnemyData
	{
		get { return AFConfigData.config.characters[idFighterAI]; }
	}

	void CreateFighters()
	{
		BattleFighters.Instance.CreatePlayerAndEnemy(PlayerData, EnemyData, idSkinP1, idSkinAI);
		ResourcesManager.Instance.StartRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
	}

	/// <summary>
	/// Immediate, so BattleP1.Instance and BattleAI.Instance find the new fighters at once.
	/// </summary>
	void RemoveFighters()
	{
		DestroyImmediate(BattleP1.Instance.gameObject);
		DestroyImmediate(BattleAI.Instance.gameObject);
	}

	public float GetCamHeightForStance(StanceType stance)
	{
		// Any stance other than Upper and Lower uses the normal height.
		return stance == StanceType.Upper ? camHeightUpper : stance == StanceType.Lower ? camHeightLower : camHeightNormal;
	}

	public void CamMoveToSelectFighter1()
	{
		CamMoveTo(camPointFighters);
	}

	public void CamMoveToSelectFighter2()
	{
		CamMoveTo(camPointStats);
	}

	public void CamMoveToSelectFighter3()
	{
		CamMoveTo(camPointSkins);
	}

	void CamMoveTo(Transform point)
	{
		Camera.main.transform.position = point.position;
		Camera.main.transform.rotation = point.rotation;
	}
}
