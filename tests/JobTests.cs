using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Adman;
using Heyzap;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestSupport;

// One test a job through the host's scene, then BattleManager's and MainManager's battle rules.
public class JobTests : IClassFixture<WebServer>
{
	static string R(string command) { return Host.Run(command); }
	static MainManager MM { get { return MainManager.Instance; } }
	static ResourcesManager RM { get { return ResourcesManager.Instance; } }
	static BattleManager BM { get { return BattleManager.Instance; } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static string T(string label) { return Find(label).GetComponent<Text>().text; }
	static bool On(string name) { return Find(name) != null; }
	static AudioSource[] Sources() { return SoundManager.Instance.GetComponentsInChildren<AudioSource>(); }
	static bool Playing(string clip) { return Sources().Any(s => s.isPlaying && s.clip.name == clip); }
	static bool Played(string clip) { return Sources().Any(s => s.clip != null && s.clip.name == clip); }
	static string[] Shown(Component parent) { return parent.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray(); }

	// A fresh player (or a later start on the same saved data) with the books loaded.
	static string Start(bool later = false, string scene = "game", string cloud = null)
	{
		string data = Application.persistentDataPath;
		Clean();
		if (later) Application.persistentDataPath = data;
		if (cloud != null) LANRIDORCloud.ServerUrl = cloud;
		UnityEngine.Random.InitState(7);
		string log = Capture(() => Host.Start(scene));
		Assert.True(Until(() => scene == "adman" || GBNHZinit.isLoaded && !On("CanvasLoading")));
		return log;
	}

	static void Shop() { Start(); R("click Start"); R("click Accept"); }

	// Every AI table row made passive: it takes the player's stance and blocks, never attacks.
	static void Passive()
	{
		foreach (var s in AiSetupSelector.Instance.setups)
		{
			s.toRepeatStance = s.toStanceResponseAfterAttack = 100;
			s.toAttackAfterRepeatStance = s.toChangeStanceBeforeAttack = s.toHeavyAttack = 0;
		}
	}

	// Frames until done, at most the given seconds of game time (a battle waits for no network).
	static bool Wait(Func<bool> done, float seconds = 6)
	{
		for (int i = (int)(seconds * 30); i > 0 && !done(); i--) Engine.Frame(Host.Step);
		return done();
	}

	static bool RoundOn() { return BM.allControls.activeSelf && BM.btnAttackStandart.interactable; }

	// Round 1 running at the level against a passive AI; the tutorial already seen.
	static void Fight(int level = 1)
	{
		Shop();
		PlayerPrefs.SetInt("NeedTutorial", 0);
		PlayerPrefs.SetInt("MaxDifficulty", level);
		R("click ToArena");
		R("click ToDifficulty");
		R("click Level" + level);
		Passive();
		R("click Fight");
		Assert.True(Wait(RoundOn));
	}

	// A killing blow lands as the fighters' attack events deliver it.
	static void KO(bool ai)
	{
		bool alive;
		if (ai) { RM.resourceAI.health = 0.01f; BM.EnemyGetHit(false, out alive); }
		else { RM.resourceP1.health = 0.01f; BM.PlayerGetHit(false, out alive); }
	}

	static void NextRound(int round) { Assert.True(Wait(() => MM.currentRound == round && RoundOn())); }

	[Fact] // Loading canvas (text cycling) while the cloud holds the books, then the shipped balance; from the cloud both books; menu, fighter, music.
	public void StartUp()
	{
		Clean();
		var hold = new TcpListener(IPAddress.Loopback, 0);
		hold.Start();
		LANRIDORCloud.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)hold.LocalEndpoint).Port + "/cloud/";
		Host.Start("game");
		Frames(1);
		Assert.False(GBNHZinit.isLoaded);
		Assert.StartsWith("LOADING.", T("LoadingText"));
		string log = Capture(() => { hold.Stop(); Assert.True(Until(() => GBNHZinit.isLoaded && !On("CanvasLoading"))); });
		Assert.Contains("\"balance\" not loaded", log);
		Assert.Equal((60f, 150, 800, 1000, 8, 3, 500), (RM.roundTime, FightersManager.Instance.statCosts[3][0], AFConfigData.config.locations[1].price,
			AFConfigData.config.characters[1].price, FightersManager.Instance.skinsData.Length, AiSetupSelector.Instance.setups.Length, MM.money));
		Assert.DoesNotContain("not loaded", Start());
		Assert.True(On("YouTube") && On("Crosspromo"));
		Assert.Equal("https://privacy.example/duel", GBNHZinit.GetPrivacyPolicyUrl());
		Assert.Equal(1, GBNHZinit.GetRate("interval"));
		Assert.True(MM.screenMM.activeSelf);
		Assert.Equal(new[] { "Brawler(Clone)" }, Shown(MenuFighters.Instance));
		Assert.True(Playing("MenuMusic"));
	}

	[Fact] // Browse every fighter with a blink, accept one: owned, selected, saved, then the shop; a later start skips the screen.
	public void FirstLaunch()
	{
		Start();
		R("click Start");
		Assert.True(MM.screenFirstLaunch.activeSelf);
		R("click NextFighter");
		R("click NextFighter");
		Assert.Equal(new[] { "Brawler(Clone)" }, Shown(MenuFighters.Instance));
		Frames(0.6f);
		Assert.Equal("Boxer", T("FirstFighterName"));
		Assert.Equal(new[] { "Boxer(Clone)" }, Shown(MenuFighters.Instance));
		R("click PrevFighter");
		Frames(0.6f);
		R("click PrevFighter");
		Frames(0.6f);
		Assert.Equal("Giant", T("FirstFighterName"));
		R("click NextFighter");
		Frames(0.6f);
		R("click NextFighter");
		Frames(0.6f);
		R("click Accept");
		Assert.True(MM.screenFighters.activeSelf);
		Assert.Equal(1, FightersManager.Instance.selectedFighter);
		Assert.NotNull(AFConfigData.config.ownedCharacters[1]);
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("FirstChoise"), PlayerPrefs.GetInt("Fighter_1_owned")));
		Start(true);
		Assert.Equal(new[] { "Boxer(Clone)" }, Shown(MenuFighters.Instance));
		R("click Start");
		Assert.True(MM.screenFighters.activeSelf);
	}

	[Fact] // Browse playable fighters only, hire with enough money (else the no-money panel), select one; back in the shop the selected one is shown.
	public void FightersTab()
	{
		Shop();
		R("click NextFighter");
		Assert.Equal(("Boxer", "1000"), (T("FighterName"), T("FighterCost")));
		R("click Hire");
		Assert.True(On("NoMoneyPanel"));
		R("click CloseNoMoney");
		MM.money = 1200;
		Assert.Contains("Analytics: Buy Item {Buy Item: Boxer}", R("click Hire"));
		Assert.Equal((200, 1), (MM.money, FightersManager.Instance.selectedFighter));
		Assert.Equal(1, PlayerPrefs.GetInt("Fighter_1_owned"));
		R("click NextFighter");
		R("click NextFighter");
		Assert.Equal("Brawler", T("FighterName"));
		R("click SelectFighter");
		Assert.Equal(0, FightersManager.Instance.selectedFighter);
		Assert.True(On("FighterSelected"));
		R("click ToArena");
		R("click ToDifficulty");
		Assert.NotEqual(0, MM.idFighterAI);
		R("click Back");
		R("click Back");
		Assert.Equal(new[] { "Brawler(Clone)" }, Shown(MenuFighters.Instance));
	}

	[Fact] // An upgrade costs the table's price for the current level, raises the stat, stops at 10; stats and money are kept for a later start.
	public void StatsTab()
	{
		Shop();
		R("click TabStats");
		Assert.Contains("Analytics: Upgrade {Weapon: 2}", R("click UpgradeWeapon"));
		var f = AFConfigData.config.ownedCharacters[0];
		Assert.Equal((275, 2), (MM.money, f.myStats.weapon));
		f.myStats[3] = 9;
		MM.money = 1000;
		Frames(0.1f);
		Assert.Equal("825", T("CostWeapon"));
		R("click UpgradeWeapon");
		Assert.Equal((175, 10), (MM.money, f.myStats.weapon));
		Assert.Contains("No active button", R("click UpgradeWeapon"));
		Start(true);
		Assert.Equal((10, 175), (AFConfigData.config.ownedCharacters[0].myStats.weapon, MM.money));
	}

	[Fact] // Browse skins on the model, buy one (saved and selected), too little money opens the panel, select an owned skin.
	public void SkinsTab()
	{
		Shop();
		R("click TabSkins");
		Assert.Equal("Classic", T("SkinName"));
		R("click NextSkin");
		Assert.Equal(("Street", "300"), (T("SkinName"), T("SkinPrice")));
		Assert.Equal(new[] { "BrawlerStreet(Clone)" }, Shown(MenuFighters.Instance));
		R("click BuySkin");
		Assert.Equal((200, 1, 1), (MM.money, PlayerPrefs.GetInt("OwnedSkinFor_0_N_1"), PlayerPrefs.GetInt("SelectedSkinFor_0")));
		R("click NextSkin");
		R("click BuySkin");
		Assert.True(On("NoMoneyPanel"));
		R("click CloseNoMoney");
		R("click NextSkin");
		R("click SelectSkin");
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedSkinFor_0"));
		R("click PrevSkin");
		R("click PrevSkin");
		Assert.True(On("SelectSkin") && !On("BuySkin"));
	}

	[Fact] // Browse arenas, a locked one is bought (or the no-money panel), an owned one leads on and is the battle's arena.
	public void Arenas()
	{
		Shop();
		R("click ToArena");
		Assert.Equal("Dojo", T("ArenaName"));
		R("click NextArena");
		Frames(0.6f);
		Assert.Equal(("Harbour", "800"), (T("ArenaName"), T("ArenaPrice")));
		Assert.True(!On("ToDifficulty") && Find("Harbour(Clone)").activeSelf);
		R("click BuyArena");
		Assert.True(On("NoMoneyPanel"));
		R("click CloseNoMoney");
		MM.money = 900;
		Assert.Contains("Analytics: Buy Location {Buy Location: 1}", R("click BuyArena"));
		Assert.Equal((100, 1, 1), (MM.money, PlayerPrefs.GetInt("Location_1_owned"), LocationsManager.Instance.selectedLocation));
		R("click ToDifficulty");
		Assert.True(MM.screenDifficulty.activeSelf);
	}

	[Fact] // An opponent is shown, the recommended level marked, levels above the maximum locked; the level sets the opponent's stats.
	public void Difficulty()
	{
		Shop();
		PlayerPrefs.SetInt("MaxDifficulty", 3);
		R("click ToArena");
		R("click ToDifficulty");
		var c = AFConfigData.config.characters[MM.idFighterAI];
		Assert.True(c.isOpponentable);
		Assert.Contains(Shown(MenuFighters.Instance).Single(), c.skins.Append(c.modelPrefab).Select(g => g.name + "(Clone)"));
		Assert.True(On("Recommended2") && !On("Recommended1"));
		Assert.Equal("LEVEL 2", T("EnemyLevel"));
		Assert.Contains("not interactable", R("click Level4"));
		R("click Level3");
		Assert.Equal("LEVEL 3", T("EnemyLevel"));
		R("click Fight");
		Assert.True(MM.screenBattleGUI.activeSelf);
		Assert.Equal(3, MM.battleDifficulty);
		Assert.Equal((int)(c.myStats + 2), (int)FightersManager.Instance.GetEnemyStats());
	}

	[Fact] // Intro, ready alert, tutorial with time stopped, fight alert; stance, attacks, block and stamina; the AI follows its table.
	public void Battle()
	{
		Shop();
		R("click ToArena");
		R("click ToDifficulty");
		Passive();
		R("click Fight");
		Assert.True(Wait(() => On("AlertReady")));
		Assert.Equal("ROUND 1", T("AlertReady"));
		Assert.True(Wait(() => On("TutorialPage1")));
		Assert.Equal(0f, Time.timeScale);
		R("click TutorialNext");
		R("click TutorialNext");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(On("AlertFight"));
		Assert.True(Wait(RoundOn));
		R("click StanceUpper");
		Assert.False(BM.btnAttackStandart.interactable);
		Assert.True(Wait(() => BattleAI.Instance.currentStance == StanceType.Upper && BattleAI.Instance.blockActive && RoundOn()));
		float h = RM.resourceAI.health, s = RM.resourceP1.stamina;
		R("click HeavyAttack");
		Assert.Equal(s - 25, RM.resourceP1.stamina, 0);
		Frames(0.6f);
		Assert.InRange(h - RM.resourceAI.health, 1, 15);
		Assert.True(Wait(RoundOn));
		R("press Block");
		Frames(0.3f);
		Assert.True(BattleP1.Instance.blockActive);
		R("release Block");
		Assert.True(Wait(RoundOn));
		Assert.False(BattleP1.Instance.blockActive);
		RM.resourceP1.stamina = 5;
		R("click Attack");
		Assert.True(On("StaminaLow"));
		foreach (var a in AiSetupSelector.Instance.setups) a.toAttackAfterRepeatStance = 100;
		h = RM.resourceP1.health;
		Assert.True(Wait(() => RM.resourceP1.health < h));
	}

	[Fact] // Two won rounds: the win screen, its reward credited, the next level unlocked; Replay starts a new battle, Menu leaves it.
	public void BattleEnd()
	{
		Fight();
		int money = MM.money;
		RM.resourceAI.health = 0.01f;
		R("click Attack");
		NextRound(2);
		RM.resourceAI.health = 0.01f;
		R("click Attack");
		Assert.True(Wait(() => MM.screenEndBattle.activeSelf));
		Assert.Equal(("YOU WIN!", "100", true), (T("Result"), T("RewardAmount"), On("WinPicture")));
		Assert.Equal((money + 100, 2), (MM.money, PlayerPrefs.GetInt("MaxDifficulty")));
		R("click Replay");
		Assert.True(MM.screenBattleGUI.activeSelf);
		NextRound(1);
		Assert.False(On("AlertReady") || On("AlertFight"));
		Assert.False(BM.winsP1.IsWin());
		KO(false);
		NextRound(2);
		KO(false);
		Assert.True(Wait(() => MM.screenEndBattle.activeSelf));
		Assert.Equal(("YOU LOSE!", "20", money + 120), (T("Result"), T("RewardAmount"), MM.money));
		R("click Menu");
		Assert.True(MM.screenMM.activeSelf);
		Assert.Empty(BattleFighters.Instance.transform.Cast<Transform>());
	}

	[Fact] // The pause panel stops time and shows the links; every third pause shows an ad and time stays stopped; Replay and Menu from the panel.
	public void Pause()
	{
		Fight();
		PlayerPrefs.SetInt("Adspause", 1);
		R("click Pause");
		Assert.True(On("PausePanel") && On("Policy"));
		string time = T("RoundTime");
		Assert.Equal(0f, Time.timeScale);
		Assert.DoesNotContain("Ads: interstitial shown", R("wait 1"));
		Assert.Equal(time, T("RoundTime"));
		R("click Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Ads: interstitial shown", R("click Pause") + R("wait 0.1"));
		Assert.Equal((0f, 1f), (Time.timeScale, AudioListener.volume));
		R("click Replay");
		Assert.Equal((1f, 1, false), (Time.timeScale, MM.currentRound, On("PausePanel")));
		NextRound(1);
		R("click Pause");
		R("click Menu");
		Assert.True(MM.screenMM.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact] // Books without YouTube and rewards: those hidden, the others shown; the interval ad comes after its delay with time and sound paused.
	public void Interstitials()
	{
		string dir = Directory.CreateTempSubdirectory("www").FullName, cloud = Path.Combine(Repo, "stubs", "www", "cloud");
		Directory.CreateDirectory(Path.Combine(dir, "cloud"));
		var main = JObject.Parse(File.ReadAllText(Path.Combine(cloud, "YOUR_CLOUD_SHEET_ID.json")));
		main["mainparams"][0]["youtube"] = 0;
		var balance = JObject.Parse(File.ReadAllText(Path.Combine(cloud, "balance.json")));
		balance["ads"] = JArray.Parse("[{name:'interval',rate:1,delay:2},{name:'reward1',rate:0}]");
		File.WriteAllText(Path.Combine(dir, "cloud", "YOUR_CLOUD_SHEET_ID.json"), main.ToString());
		File.WriteAllText(Path.Combine(dir, "cloud", "balance.json"), balance.ToString());
		using (new WebServer(8081, dir))
			Start(cloud: "http://127.0.0.1:8081/cloud/");
		Assert.True(!On("YouTube") && On("Crosspromo") && On("Policy"));
		var game = (HZInterstitialAd.AdDisplayListener)typeof(HZInterstitialAd).GetField("listener", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		(float, float)? during = null;
		HZInterstitialAd.SetDisplayListener((state, tag) => { game(state, tag); if (state == "show") during = (Time.timeScale, AudioListener.volume); });
		Assert.DoesNotContain("Ads: interstitial shown", R("wait 1.5"));
		Assert.Contains("Ads: interstitial shown", R("wait 1"));
		Assert.Equal((0f, 0f), during);
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
		R("click Start");
		R("click Accept");
		R("click NextFighter");
		R("click Hire");
		Assert.False(On("NoMoneyPanel"));
	}

	[Fact] // Too little money: the panel's reward button loads and shows the ad, the sheet's coins are credited, the panel closes.
	public void RewardedAd()
	{
		Shop();
		R("click NextFighter");
		R("click Hire");
		R("click Reward");
		Assert.True(On("RewardLoading"));
		var closedEarly = (HZIncentivizedAd.AdDisplayListener)typeof(HZIncentivizedAd).GetField("listener", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		closedEarly("show", "default");
		closedEarly("hide", "default");
		Assert.Equal((500, 1f), (MM.money, Time.timeScale));
		Assert.Contains("not interactable", R("click Reward"));
		string log = R("wait 2");
		Assert.Contains("Ads: rewarded video shown", log);
		Assert.Contains("Analytics: Gold Earned Shop", log);
		Assert.Equal((600, false, false), (MM.money, On("NoMoneyPanel"), On("RewardLoading")));
		Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
	}

	[Fact] // The brand's links: policy, store, more games, YouTube; stars below 4 write a mail, from 4 open the store.
	public void Links()
	{
		Start();
		Assert.Contains("OpenURL: https://privacy.example/duel\n", R("click Policy"));
		Assert.Contains("OpenURL: mailto:contact@studio01.example?subject=Duel&body=I rate this game at 3\n", R("click Star3"));
		Assert.True(On("Star3On") && !On("Star4On"));
		Assert.Contains("OpenURL: market://details?id=com.example.duel\n", R("click Star4"));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Studio+01\n", R("click MoreGames"));
		Assert.Contains("OpenURL: market://details?id=com.example.duel\n", R("click Store"));
		Assert.Contains("OpenURL: https://www.youtube.com/channel/YOUR_CHANNEL_ID?sub_confirmation=1\n", R("click YouTube"));
	}

	[Fact] // The screens' navigation events reach the analytics stand-in, the adapter's with its postfix.
	public void Analytics()
	{
		Start();
		Assert.Contains("Analytics: Start Game_Free\n", R("click Start"));
		R("click Accept");
		Assert.Contains("Analytics: Player Selected {Player Selected: Brawler}\n", R("click ToArena"));
		Assert.Contains("Analytics: Close Shop\n", R("click ToDifficulty"));
		Assert.Contains("Analytics: Shop\n", R("click Back"));
		R("click Back");
		Assert.Contains("Analytics: Close Shop\n", R("click Back"));
	}

	[Fact] // Menu music loops until the battle's music replaces it; hits and deaths sound through the pool; the menu music returns.
	public void Sound()
	{
		Fight();
		var music = Sources().Single(s => s.isPlaying);
		Assert.Equal(("BattleMusic", true), (music.clip.name, music.loop));
		Assert.False(Playing("MenuMusic"));
		R("click Attack");
		Frames(0.5f);
		Assert.True(Played("brawlerHit"));
		KO(true);
		Assert.True(Played(AFConfigData.config.characters[MM.idFighterAI].codeName + "Death"));
		R("click Pause");
		R("click Menu");
		music = Sources().Single(s => s.isPlaying && s.loop);
		Assert.Equal("MenuMusic", music.clip.name);
	}

	[Fact] // Listeners added and removed by name; CLOUD_LOADED is triggered once the books are read; a name without listeners does nothing.
	public void EventManager()
	{
		Clean();
		int a = 0, b = 0;
		UnityEngine.Events.UnityAction la = () => a++, lb = () => b++;
		LANRIDOREventManager.AddEventListener(LANRIDOREvent.CLOUD_LOADED, la);
		LANRIDOREventManager.AddEventListener(LANRIDOREvent.CLOUD_LOADED, lb);
		LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.CLOUD_LOADED, lb);
		LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.BUY, lb);
		Host.Start("game");
		Assert.True(Until(() => a > 0 && !On("CanvasLoading")));
		Frames(0.5f);
		Assert.Equal((1, 0), (a, b));
		LANRIDOREventManager.TriggerEvent(LANRIDOREvent.NO_MONEY);
		LANRIDOREventManager.TriggerEvent(LANRIDOREvent.CLOUD_LOADED);
		Assert.Equal((2, 0), (a, b));
	}

	[Fact] // Each screen helper doing its part where the scene places it, from the menu through a battle.
	public void ScreenHelpers()
	{
		Start();
		var title = Find("Title").GetComponent<Text>();
		Assert.Equal(20, title.fontSize);
		Assert.NotNull(title.GetComponent<Outline>());
		Assert.Equal(160f, Find("Start").transform.position.x, 3);
		Screen.width = 960;
		R("key U");
		Screen.width = 1280;
		Assert.Equal(120f, Find("Start").transform.position.x, 3);
		Assert.True(On("Policy"));
		R("click Start");
		Assert.True(On("Privacy") && !On("Policy"));
		R("click NextFighter");
		Frames(0.1f);
		Assert.InRange(Find("Blinker").GetComponent<Image>().color.a, 0.1f, 0.9f);
		Frames(0.5f);
		Assert.False(On("Blinker"));
		var blinker = UnityEngine.Object.FindObjectOfType<ScreenFirstLaunch>().blinker;
		blinker.GetComponent<BlinkerScript>().totalBlinkTime = 0;
		R("click PrevFighter");
		Assert.Equal(("Brawler", false), (T("FirstFighterName"), blinker.activeSelf));
		R("click Accept");
		R("click TabStats");
		Assert.Equal(new[] { "TabOff", "TabOn", "TabOff" }, Find("Tabs").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
		R("click TabFighters");
		R("click NextFighter");
		R("click Hire");
		Assert.True(On("RewardHint"));
		R("click CloseNoMoney");
		R("click PrevFighter");
		PlayerPrefs.SetInt("NeedTutorial", 0);
		R("click ToArena");
		R("click ToDifficulty");
		Passive();
		R("click Fight");
		Assert.True(Wait(() => On("AlertReady")));
		Frames(0.2f);
		Assert.InRange(Find("AlertReady").transform.localScale.x, 0.6f, 0.9f);
		Assert.True(Wait(RoundOn));
		var cam = Camera.main.transform;
		Assert.False(Camera.main.GetComponent<CameraIntro>().enabled);
		Assert.Equal(BattleP1.Instance.transform.position.z + 3, cam.position.z, 3);
		Assert.True(On("EnemyNormal") && !On("EnemyUpper"));
		R("click StanceUpper");
		Frames(0.2f);
		Assert.InRange(BattleP1.Instance.GetAnimator().GetFloat("StanceX"), 0.5f, 1.5f);
		Assert.True(Wait(() => On("EnemyUpper") && !On("EnemyNormal") && RoundOn()));
		R("click HeavyAttack");
		Assert.True(On("TrailUpper"));
		Assert.True(Wait(RoundOn));
		BM.EnemyGetHit(false, out _);
		Assert.Equal(1, BattleAI.Instance.effects.littleBlood.transform.childCount);
		Assert.True(Wait(RoundOn));
		RM.resourceP1.stamina = 0;
		R("click Attack");
		R("wait 0.3");
		float alpha = Find("StaminaLow").GetComponent<Image>().color.a;
		R("wait 0.4");
		Assert.True(alpha > 0.8f && Find("StaminaLow").GetComponent<Image>().color.a < 0.5f);
		R("click Pause");
		Assert.True(On("PauseYouTube") && On("PauseCrosspromo") && On("Policy"));
	}

	[Fact] // The ads test screen: status lines and the cloud's "characters" rows; Restart builds the scene again.
	public void AdsTestScreen()
	{
		Start(scene: "testads");
		Assert.True(Until(() => !On("LoadingPanel") && T("CharText").Contains("Clara")));
		var text = T("CharText");
		Assert.Contains("Загружены данные по Crosspromo и Youtube", text);
		Assert.Contains("Облако доступно", text);
		Assert.Contains("0 - Anna (24) <color=red>150</color>", text);
		var screen = UnityEngine.Object.FindObjectOfType<TestAds>();
		var listeners = typeof(GBNHZinit).GetField("cbOnLoad", BindingFlags.NonPublic | BindingFlags.Static);
		int count = ((Delegate)listeners.GetValue(null)).GetInvocationList().Length;
		screen.gameObject.SetActive(false);
		screen.gameObject.SetActive(true);
		Assert.Equal(count, ((Delegate)listeners.GetValue(null)).GetInvocationList().Length);
		R("click Restart");
		Assert.False(screen);
		Assert.True(Until(() => !On("LoadingPanel") && T("CharText").Contains("2 - Clara (27) <color=red>130</color>")));
	}

	[Fact] // The audio ad: prepared from the ad server, banner shown, play, pause, resume, rewind, completion, stop; tracking sent; the banner opens the link.
	public void AudioAd()
	{
		Start(scene: "adman");
		var demo = UnityEngine.Object.FindObjectOfType<AdmanDemo>();
		var ad = demo.adman;
		var sent = new List<string>();
		ad.StatEventReached += u => sent.Add(u.Substring(u.IndexOf("e=") + 2));
		R("click Prepare");
		Assert.True(Until(() => ad.GetState() == AdmanState.ReadyForPlayback));
		R("click Show");
		Assert.True(On("AdmanBanner"));
		R("click Play");
		Assert.Equal(new[] { "impression", "start" }, sent);
		R("wait 1");
		R("click Pause");
		var audio = demo.GetComponent<AudioSource>();
		Assert.Equal((AdmanState.Paused, false), (ad.GetState(), audio.isPlaying));
		R("wait 1");
		R("click Resume");
		Assert.True(audio.isPlaying);
		R("click Rewind");
		Assert.InRange(audio.time, 0, 0.1f);
		R("wait 3.2");
		Assert.Equal(AdmanState.PlaybackCompleted, ad.GetState());
		R("click Rewind");
		R("click Stop");
		Assert.Equal((AdmanState.PlaybackStopped, false), (ad.GetState(), audio.isPlaying));
		Assert.Contains("OpenURL: https://advertiser.example/", R("click AdmanBanner"));
		Assert.Equal(new[] { "impression", "start", "firstQuartile", "firstQuartile", "midpoint", "thirdQuartile", "complete", "click" }, sent);
	}

	[Fact] // Outside Android the SDK's start fails and the failure is logged.
	public void OneAudience()
	{
		Assert.Contains("System.Exception: AndroidJavaClass com.oneaudience.unity.OneAudienceUnityManager exists only on Android", Start());
	}

	[Fact] // A model for every usable character and each of its skins, one shown at a time.
	public void MenuFighterModels()
	{
		Start();
		var models = MenuFighters.Instance.transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", ""));
		Assert.Equal(new[] { "Brawler", "BrawlerStreet", "BrawlerGold", "Boxer", "Ninja", "NinjaShadow", "NinjaCrimson", "Giant" }, models);
		FightersManager.Instance.displayedSkin = 2;
		FightersManager.Instance.displayedFighter = 2;
		Assert.Equal(new[] { "NinjaCrimson(Clone)" }, Shown(MenuFighters.Instance));
		Assert.Equal(2, MenuFighters.Instance.currentFighter);
	}

	[Fact] // K.O. by a hit each way, a time out is a draw that counts for no one, a bleed death, and two round wins end the battle.
	public void Battle_RoundsToTwoWins()
	{
		Fight();
		KO(false);
		Assert.Equal(("K.O.", BM.txtNameAI.text + " WINS"), (T("AlertBreak"), BM.alertRoundResult.text));
		RM.roundTime = 1;
		NextRound(2);
		RM.roundTime = 60;
		Assert.True(BM.winsAI.IsWin() && !BM.winsP1.IsWin());
		Assert.True(Wait(() => On("AlertBreak")));
		Assert.Equal(("TIME OUT", "DRAW"), (T("AlertBreak"), BM.alertRoundResult.text));
		Assert.Equal((0f, 0f), (BattleP1.Instance.GetAnimator().speed, BattleAI.Instance.GetAnimator().speed));
		NextRound(3);
		Assert.True(BM.winsAI.IsWin() && !BM.winsP1.IsWin());
		RM.resourceAI.isBleeding = true;
		RM.resourceAI.bleedTimer = 5;
		Frames(0.1f);
		Assert.True(On("BleedingAI"));
		RM.resourceAI.health = 0.05f;
		Frames(0.1f);
		Assert.Equal(("K.O.", "Brawler WINS", 0f), (T("AlertBreak"), BM.alertRoundResult.text, BM.healthFillAI.fillAmount));
		NextRound(4);
		Assert.True(BM.winsAI.IsWin() && BM.winsP1.IsWin());
		KO(true);
		Assert.True(Wait(() => MM.screenEndBattle.activeSelf));
		Assert.True(MM.playerWonBattle);
	}

	[Fact] // A block released before its pose ends once the pose is reached; a press while the buttons are locked, and its release, are ignored.
	public void Battle_BlockTapAndLockedPress()
	{
		Fight();
		R("press Block");
		R("release Block");
		Assert.False(BM.btnBlock.interactable);
		Frames(1);
		Assert.True(RoundOn() && !BattleP1.Instance.blockActive);
		Assert.Equal(1f, BattleP1.Instance.GetAnimator().speed);
		R("click StanceLower");
		R("press Block");
		R("release Block");
		Frames(0.6f);
		Assert.False(BattleP1.Instance.blockActive || BattleP1.Instance.GetAnimator().GetCurrentAnimatorStateInfo(0).IsName("Block"));
		Assert.True(RoundOn());
		R("press Block");
		Frames(0.3f);
		Assert.True(BattleP1.Instance.blockActive);
	}

	[Fact] // A timed lock after an interrupted one counts its own time; a stance change during the AI's hit reaction gives the AI no control.
	public void Battle_LockTimeAndHitReaction()
	{
		Fight();
		R("click StanceUpper");
		Frames(0.4f);
		BM.DisableAllButtons();
		Frames(0.2f);
		BM.EnableAllButtons();
		R("click StanceNormal");
		Frames(0.3f);
		Assert.False(BM.btnAttackStandart.interactable);
		var ai = BattleAI.Instance;
		Assert.True(Wait(() => ai.blockActive && RoundOn()));
		BM.EnemyGetHit(false, out _);
		R("click StanceLower");
		Frames(0.1f);
		Assert.True(ai.isHit && !ai.readyForAction);
	}

	[Fact] // The battle's end credits win_N or lose_N of the money sheet; MaxDifficulty rises only on a win at the highest unlocked level.
	public void EndBattle_RewardAndUnlock()
	{
		Start();
		PlayerPrefs.SetInt("MaxDifficulty", 3);
		foreach (var (won, level, reward, max) in new[] { (true, 2, 150, 3), (false, 3, 40, 3), (true, 3, 200, 4) })
		{
			int money = MM.money;
			MM.playerWonBattle = won;
			MM.battleDifficulty = level;
			MM.GoToProcess(MainManager.GameProcess.EndBattle);
			Assert.Equal((money + reward, max, reward.ToString()), (MM.money, PlayerPrefs.GetInt("MaxDifficulty"), T("RewardAmount")));
		}
	}
}
