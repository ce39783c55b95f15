using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Adman;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static TestSupport;

public class RulesTests : IClassFixture<WebServer>
{
	const string Down = "http://127.0.0.1:9/cloud/", Cloud = "http://127.0.0.1:8080/cloud/";
	sealed class Runner : MonoBehaviour { }

	// The managers the balance book feeds, the config asset with the book's fighters and arenas, and GBNHZinit loading both books.
	static void Scene(string server)
	{
		LANRIDORCloud.ServerUrl = server;
		var cfg = ScriptableObject.CreateInstance<AFConfigData>();
		cfg.characters = "brawler boxer ninja giant".Split(' ').Select(c => { var d = ScriptableObject.CreateInstance<AFCharacterData>(); d.codeName = c; return d; }).ToList();
		cfg.locations = Enumerable.Range(0, 3).Select(i => new Location { prefab = new GameObject("arena") }).ToList();
		var g = new GameObject("managers");
		g.SetActive(false);
		var rm = g.AddComponent<ResourcesManager>();
		rm.resourceP1 = new GameObject("p1").AddComponent<FighterResource>();
		rm.resourceAI = new GameObject("ai").AddComponent<FighterResource>();
		g.AddComponent<FightersManager>();
		g.AddComponent<LocationsManager>();
		g.AddComponent<MainManager>().enabled = false;
		g.AddComponent<AiSetupSelector>();
		Set(g.AddComponent<GBNHZinit>(), "cloudAdsId", "balance");
		bool loaded = false;
		LANRIDOREventManager.AddEventListener(LANRIDOREvent.CLOUD_LOADED, () => loaded = true);
		g.SetActive(true);
		Assert.True(Until(() => loaded));
	}

	static WebServer Second(params (string file, string text)[] files)
	{
		var dir = Directory.CreateTempSubdirectory("www").FullName;
		foreach (var (file, text) in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
			File.WriteAllText(Path.Combine(dir, file), text);
		}
		return new WebServer(8081, dir);
	}

	static string Www(string f) { return File.ReadAllText(Path.Combine(Repo, "stubs", "www", f)); }
	static int Count(string log, string s) { return log.Split(s).Length - 1; }

	[Fact] // Seven nibbles health-first, the digit string, and the packing inverse.
	public void Stats_PackUnpackAndString()
	{
		Stats s = 0x7654321;
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, (int[])s);
		Assert.Equal(0x7654321, (int)s);
		Assert.Equal(40963, (int)new Stats { health = 3, weapon = 10 });
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, (int[])(Stats)"01234569");
	}

	[Fact] // Keys 0..6 follow field order; a set outside them changes nothing, a get throws.
	public void Stats_Indexer()
	{
		Stats s = "1234567";
		s[4] = 9;
		s[7] = 5;
		s[-1] = 5;
		Assert.Equal(new[] { 1, 2, 3, 4, 9, 6, 7 }, (int[])s);
		Assert.Equal(4, s[3]);
		Assert.Throws<IndexOutOfRangeException>(() => s[7]);
	}

	[Fact] // + raises every stat by the same step and caps each at 10.
	public void Stats_AddCapsAtTen()
	{
		Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 9 }, (int[])((Stats)"0123456" + 3));
		Assert.Equal(Enumerable.Repeat(10, 7), (int[])((Stats)"9999999" + 2));
	}

	[Fact] // Row i is the named stat (health..bleed) whatever the source order; cost = start + level * per_level.
	public void Fighters_StatCostTable()
	{
		Clean();
		var names = new[] { "health", "regen", "endurance", "damage", "defense", "crit", "bleed" };
		var fm = new GameObject("fm").AddComponent<FightersManager>();
		fm.ParseStatsPriceSetup(names.Select((n, i) => new StatsPriceSetup { name = n, start_price = 100 * (i + 1), per_level = i + 1 }).Reverse().ToArray());
		for (int i = 0; i < 7; i++) Assert.Equal(Enumerable.Range(0, 10).Select(l => 100 * (i + 1) + l * (i + 1)), fm.statCosts[i]);
	}

	[Fact] // Setup rows fill the config; saved ownership copies a fighter, saved stats apply only to owned ones; OwnFighter saves.
	public void Fighters_OwnershipAndSavedStats()
	{
		Clean();
		var cfg = ScriptableObject.CreateInstance<AFConfigData>();
		cfg.characters = "a b c".Split(' ').Select(c => { var d = ScriptableObject.CreateInstance<AFCharacterData>(); d.codeName = c; return d; }).ToList();
		var rows = "a b c".Split(' ').Select((c, i) => new FightersDataSetup { codeName = c, name = c.ToUpper(), price = 10 * i, startStatsCode = "111111" + i }).Reverse().ToArray();
		PlayerPrefs.SetInt("Fighter_1_owned", 1);
		PlayerPrefs.SetInt("Fighter_1_stats", 0x5555555);
		PlayerPrefs.SetInt("Fighter_2_stats", 0x3333333);
		var fm = new GameObject("fm").AddComponent<FightersManager>();
		fm.ParseFightersDataSetup(rows);
		Assert.Equal(new[] { "A", "B", "C" }, cfg.characters.Select(c => c.myName));
		Assert.Equal(20, cfg.characters[2].price);
		Assert.Equal(2, cfg.characters[2].myStats.bleed);
		Assert.Null(cfg.ownedCharacters[0]);
		Assert.Null(cfg.ownedCharacters[2]);
		Assert.Equal(0x5555555, (int)cfg.ownedCharacters[1].myStats);
		Assert.NotSame(cfg.characters[1], cfg.ownedCharacters[1]);
		Assert.Equal(0x1111111, (int)cfg.characters[1].myStats);
		fm.OwnFighter(2);
		Assert.Equal(0x2111111, (int)cfg.ownedCharacters[2].myStats);
		Assert.Equal(1, PlayerPrefs.GetInt("Fighter_2_owned"));
		fm.ParseFightersDataSetup(rows);
		Assert.Equal(0x3333333, (int)cfg.ownedCharacters[2].myStats);
	}

	[Fact] // A failed cloud keeps the local ad rules though the shipped book is read for the rest; unknown events give 0 and a log line.
	public void Init_FailedCloudKeepsLocalRules_UnknownEvent()
	{
		Clean();
		Scene(Down);
		Assert.Equal(0, GBNHZinit.GetRate("interval"));
		Assert.Equal(0f, GBNHZinit.GetDelay("reward1"));
		Assert.Equal(60f, ResourcesManager.Instance.roundTime);
		string log = Capture(() =>
		{
			Assert.Equal(0, GBNHZinit.GetRate("nope"));
			Assert.Equal(0f, GBNHZinit.GetDelay("nope"));
			Assert.Equal(0f, GBNHZinit.GetDelayBetweenLastAd("nope"));
		});
		Assert.Equal(3, Count(log, "\"nope\""));
	}

	[Fact] // Cloud ads rows replace local rules of the same name, new names are added, rules without a row stay.
	public void Init_AdsSheetMerge()
	{
		Clean();
		var book = JObject.Parse(Www("cloud/balance.json"));
		book["ads"] = JArray.Parse("[{name:'interval',rate:5,delay:7},{name:'bonus',rate:4,delay:2.5,delayBetweenLastAd:9}]");
		using (Second(("cloud/balance.json", book.ToString())))
			Scene("http://127.0.0.1:8081/cloud/");
		Assert.Equal(5, GBNHZinit.GetRate("interval"));
		Assert.Equal(7f, GBNHZinit.GetDelay("interval"));
		Assert.Equal(4, GBNHZinit.GetRate("bonus"));
		Assert.Equal(9f, GBNHZinit.GetDelayBetweenLastAd("bonus"));
		Assert.Equal(3, GBNHZinit.GetRate("pause"));
		Assert.Equal(3.5f, GBNHZinit.GetDelay("upgrade"));
	}

	[Fact] // The saved counter shows an ad every rate-th call only; rate 0 counts nothing; the ad waits its delay.
	public void Show_RateCounterAndDelay()
	{
		Clean();
		Scene(Cloud);
		PlayerPrefs.SetInt("Adspause", 4);
		PlayerPrefs.SetInt("Adsupgrade", 2);
		string log = Capture(() => { GBNHZshow.Show("pause"); Frames(0.2f); });
		Assert.Equal(0, Count(log, "Ads: interstitial shown"));
		log = Capture(() => { GBNHZshow.Show("pause"); Frames(0.2f); GBNHZshow.Show("shop"); Frames(0.2f); });
		Assert.Equal(1, Count(log, "Ads: interstitial shown"));
		Assert.Equal(6, PlayerPrefs.GetInt("Adspause"));
		Assert.False(PlayerPrefs.HasKey("Adsshop"));
		log = Capture(() => { GBNHZshow.Show("upgrade"); Frames(3.3f); });
		Assert.Equal(0, Count(log, "Ads: interstitial shown"));
		Assert.NotNull(GameObject.Find("GBNHZshowTemp"));
		log = Capture(() => Frames(0.4f));
		Assert.Equal(1, Count(log, "Ads: interstitial shown"));
		Assert.Null(GameObject.Find("GBNHZshowTemp"));
	}

	[Fact] // The first ad of a session skips the wait; later triggers are refused until delayBetweenLastAd has passed.
	public void Show_WaitBetweenAds()
	{
		Clean();
		Scene(Cloud);
		Frames(2);
		Func<float, int> shown = s => Count(Capture(() => { GBNHZshow.Show("win"); Frames(s); }), "Ads: interstitial shown");
		Assert.Equal(1, shown(0.2f));
		Assert.True(GBNHZshow.LastAdTime >= 1);
		Assert.Equal(0, shown(30));
		Assert.Equal(0, shown(30));
		Assert.Equal(1, shown(0.2f));
		Assert.Equal(4, PlayerPrefs.GetInt("Adswin"));
	}

	[Fact] // Server down: the shipped copy and success false; a missing sheet or book reads as absent.
	public void Cloud_FallbackAndMissing()
	{
		Clean();
		LANRIDORCloud.ServerUrl = Down;
		bool? ok = null;
		LANRIDORCloud.FetchBook("testads", (id, s) => ok = id == "testads" ? s : (bool?)null);
		Assert.True(Until(() => ok != null));
		Assert.False(ok.Value);
		Assert.Equal(new[] { 100f, 90, 80 }, LANRIDORCloud.ReadSheet<TestAds.CharInfo>("testads", "characters").Select(c => c.health));
		Assert.False(LANRIDORCloud.HasSheet("testads", "nope"));
		Assert.Null(LANRIDORCloud.ReadSheet<TestAds.CharInfo>("testads", "nope"));
		Assert.False(LANRIDORCloud.HasSheet("nobook", "characters"));
		Assert.Null(LANRIDORCloud.ReadSheet<TestAds.CharInfo>("nobook", "characters"));
	}

	[Fact] // Server up: the cloud's copy and success true.
	public void Cloud_ServerCopy()
	{
		Clean();
		LANRIDORCloud.ServerUrl = Cloud;
		bool? ok = null;
		LANRIDORCloud.FetchBook("testads", (id, s) => ok = s);
		Assert.True(Until(() => ok != null));
		Assert.True(ok.Value);
		Assert.Equal(new[] { 150f, 140, 130 }, LANRIDORCloud.ReadSheet<TestAds.CharInfo>("testads", "characters").Select(c => c.health));
	}

	static ResourcesManager Round(string p1, string ai)
	{
		Clean();
		Scene(Down);
		var rm = ResourcesManager.Instance;
		rm.StartRound(p1, ai);
		return rm;
	}

	[Fact] // Weapon, armour, stance, heavy and crit factors; the attacker is the other fighter; health stops at 0.
	public void Resources_Damage()
	{
		var rm = Round("0002000", "1000500");
		bool alive;
		rm.ApplyDamageToAI(StanceType.Normal, false, out alive);
		Assert.Equal(99.8f, rm.resourceAI.health, 3);
		rm.ApplyDamageToAI(StanceType.Lower, false, out alive);
		Assert.Equal(90.62f, rm.resourceAI.health, 3);
		rm.ApplyDamageToAI(StanceType.Upper, true, out alive);
		Assert.Equal(68.18f, rm.resourceAI.health, 3);
		rm.resourceP1.critChance = 1;
		rm.ApplyDamageToAI(StanceType.Normal, false, out alive);
		Assert.Equal(47.78f / 110, rm.GetHealthAI(), 4);
		rm.ApplyDamageToAI(StanceType.Upper, true, out alive);
		Assert.True(alive);
		rm.ApplyDamageToAI(StanceType.Upper, true, out alive);
		Assert.False(alive);
		Assert.Equal(0f, rm.resourceAI.health);
		rm.ApplyDamageToP1(StanceType.Normal, false, out alive);
		Assert.Equal(92f, rm.resourceP1.health, 3);
	}

	[Fact] // A block lets the breaker share through and starts no bleeding; a bleed ticks for bleed_time, regeneration refills to max.
	public void Resources_BlockBleedRegen()
	{
		var rm = Round("0902000", "1000500");
		bool alive;
		rm.resourceP1.bleedChance = 1;
		rm.ProcessBlockForAI(StanceType.Normal, false, out alive);
		Assert.Equal(106.94f, rm.resourceAI.health, 3);
		Assert.False(rm.IsBleedingAI());
		rm.ProcessBlockForP1(StanceType.Upper, true, out alive);
		Assert.Equal(94.72f, rm.resourceP1.health, 3);
		rm.ApplyDamageToAI(StanceType.Normal, false, out alive);
		Assert.True(rm.IsBleedingAI());
		Frames(2);
		Assert.Equal(90.74, rm.resourceAI.health, 0.01);
		Assert.Equal(96.52, rm.resourceP1.health, 0.01);
		Frames(2.2f);
		Assert.False(rm.IsBleedingAI());
		Assert.Equal(84.74, rm.resourceAI.health, 0.11);
		float h = rm.resourceAI.health;
		Frames(1);
		Assert.Equal(h, rm.resourceAI.health);
		Frames(4);
		Assert.Equal(1f, rm.GetHealthP1());
	}

	[Fact] // Attack costs by weight, refusal when short, floor 0, regeneration capped at max; each fighter its own.
	public void Resources_Stamina()
	{
		var rm = Round("0020000", "0000000");
		rm.UseStaminaForAttackP1(StanceType.Normal, true);
		Assert.Equal(35f, rm.resourceP1.stamina);
		Assert.True(rm.IsEnoughStaminaForAttackP1(StanceType.Normal, true));
		rm.UseStaminaForAttackP1(StanceType.Upper, true);
		Assert.False(rm.IsEnoughStaminaForAttackP1(StanceType.Normal, true));
		Assert.True(rm.IsEnoughStaminaForAttackP1(StanceType.Normal, false));
		rm.UseStaminaForAttackP1(StanceType.Lower, false);
		Assert.False(rm.IsEnoughStaminaForAttackP1(StanceType.Normal, false));
		rm.UseStaminaForAttackP1(StanceType.Lower, false);
		Assert.Equal(0f, rm.GetStaminaP1());
		rm.UseStaminaForAttackAI(StanceType.Normal, false);
		Assert.Equal(40f, rm.resourceAI.stamina);
		Assert.True(rm.IsEnoughStaminaForAttackAI(StanceType.Normal, true));
		Frames(2);
		Assert.Equal(10f / 60, rm.GetStaminaP1(), 2);
		Frames(12);
		Assert.Equal(1f, rm.GetStaminaP1());
	}

	[Fact] // After StopRound no hit, cost, bleed or regeneration changes anything.
	public void Resources_StopRoundFreezes()
	{
		var rm = Round("0900000", "1000000");
		bool alive;
		rm.resourceP1.bleedChance = 1;
		rm.ApplyDamageToAI(StanceType.Normal, false, out alive);
		rm.ApplyDamageToP1(StanceType.Normal, false, out alive);
		rm.UseStaminaForAttackP1(StanceType.Normal, true);
		rm.StopRound();
		rm.ApplyDamageToAI(StanceType.Normal, false, out alive);
		rm.ProcessBlockForP1(StanceType.Normal, false, out alive);
		rm.UseStaminaForAttackP1(StanceType.Normal, true);
		Frames(2);
		Assert.Equal(102f, rm.resourceAI.health);
		Assert.Equal(92f, rm.resourceP1.health);
		Assert.Equal(25f, rm.resourceP1.stamina);
		Assert.Equal(4f, rm.resourceAI.bleedTimer);
	}

	[Fact] // Refuses None, a fighter already blending and a target within 0.1; an agent blends over secToChangeStance and dies.
	public void Stance_Switch()
	{
		Clean();
		var store = new GameObject("prefabs");
		store.SetActive(false);
		var agent = new GameObject("agent").AddComponent<StanceAgent>();
		agent.transform.SetParent(store.transform);
		var u = new GameObject("stance").AddComponent<StanceAnimationUtility>();
		u.agentPrefab = agent;
		u.secToChangeStance = 1;
		Frames(Host.Step);
		var a = new GameObject("a").AddComponent<Animator>();
		var b = new GameObject("b").AddComponent<Animator>();
		Assert.False(u.SwitchToStance(a, StanceType.None));
		Assert.False(u.SwitchToStance(a, StanceType.Normal));
		a.SetFloat("StanceX", 1.95f);
		Assert.False(u.SwitchToStance(a, StanceType.Upper));
		Assert.True(u.SwitchToStance(a, StanceType.Lower));
		Assert.False(u.SwitchToStance(a, StanceType.Upper));
		Assert.True(u.SwitchToStance(b, StanceType.Upper));
		Frames(0.5f);
		Assert.Equal(-0.025f, a.GetFloat("StanceX"), 3);
		Frames(0.6f);
		Assert.Equal(-2f, a.GetFloat("StanceX"));
		Assert.Equal(0, u.transform.childCount);
		Assert.True(u.SwitchToStance(a, StanceType.Normal));
	}

	[Fact] // The ad server's VAST: audio, 640x640 banner and its link, tracking by event; other sizes give no banner; no ad gives null.
	public void Vast_Parse()
	{
		var src = new DalrarelSource(null);
		string xml = Www("web/1000.xml");
		AdmanData d = src.ParseXml(xml);
		Assert.Equal("http://localhost:8080/web/ad.wav", d.sound.src);
		Assert.Equal(3, d.sound.duration);
		Assert.Equal(("http://localhost:8080/web/banner.png", 640, 640), (d.banner.src, d.banner.width, d.banner.height));
		Assert.Equal("https://advertiser.example/", d.urlToNavigateOnClick);
		foreach (var e in new[] { "impression", "start", "firstQuartile", "midpoint", "thirdQuartile", "complete", "click" })
			Assert.Equal(new[] { "http://localhost:8080/web/track?e=" + e }, d.stat.Get(e));
		foreach (var a in new[] { "width", "height" })
		{
			d = src.ParseXml(xml.Replace(a + "=\"640\"", a + "=\"300\""));
			Assert.Null(d.banner);
			Assert.Null(d.urlToNavigateOnClick);
		}
		Assert.Null(src.ParseXml("<VAST version=\"2.0\"/>"));
	}

	[Fact] // A first source without the ad hands over to the second, which loads it; with neither having it the ad is missing.
	public void Adman_FallsBackToNextSource()
	{
		Clean();
		AdmanConst.MailruAdDomain = "127.0.0.1:8081";
		var parent = new GameObject("adman").AddComponent<Runner>();
		using (Second(("vast/2000.xml", Www("web/1000.xml"))))
		{
			var ad = new Adman.Adman(parent, new AdmanId(2000));
			string log = Capture(() => { ad.Prepare(); Until(() => ad.GetState() == AdmanState.ReadyForPlayback); });
			Assert.Equal(AdmanState.ReadyForPlayback, ad.GetState());
			Assert.Contains("/web/2000.xml", log);
			Assert.Contains("request fail handler", log);
			Assert.Equal("https://advertiser.example/", ad.getData().urlToNavigateOnClick);
			ad = new Adman.Adman(parent, new AdmanId(3000));
			ad.Prepare();
			Assert.True(Until(() => ad.GetState() == AdmanState.MissingAd));
		}
	}

	[Fact] // Ready without a banner, and when the banner fails after the audio; a sound that gives no clip is fetched once and the ad is missing; a second Prepare prepares once.
	public void Adman_LoadOutcomes()
	{
		Clean();
		AdmanConst.MailruAdDomain = "127.0.0.1:8081";
		var hold = new TcpListener(IPAddress.Loopback, 0);
		hold.Start();
		string xml = Www("web/1000.xml");
		using (Second(("vast/1.xml", xml.Replace("width=\"640\"", "width=\"300\"")), ("vast/3.xml", xml.Replace("web/ad.wav", "web/track")), ("vast/4.xml", xml),
			("vast/2.xml", xml.Replace("localhost:8080/web/banner.png", "127.0.0.1:" + ((IPEndPoint)hold.LocalEndpoint).Port + "/banner.png"))))
		{
			var parents = new Runner[5];
			Adman.Adman Ad(int id) { return new Adman.Adman(parents[id] = new GameObject("adman").AddComponent<Runner>(), new AdmanId(id)); }
			var ad = Ad(1);
			ad.Prepare();
			Assert.True(Until(() => ad.GetState() == AdmanState.ReadyForPlayback));
			ad = Ad(2);
			ad.Prepare();
			Assert.True(Until(() => parents[2].GetComponent<AudioSource>()?.clip != null));
			Assert.Equal(AdmanState.FetchingInfo, ad.GetState());
			hold.Stop();
			Assert.True(Until(() => ad.GetState() == AdmanState.ReadyForPlayback));
			ad = Ad(3);
			string log = Capture(() => { ad.Prepare(); Until(() => ad.GetState() == AdmanState.MissingAd); Frames(0.5f); });
			Assert.Equal((AdmanState.MissingAd, 1), (ad.GetState(), Count(log, "Start downloading")));
			ad = Ad(4);
			ad.Prepare();
			Assert.True(Until(() => ad.GetState() == AdmanState.ReadyForPlayback));
			int prepared = 0;
			ad.OnPrepared += () => prepared++;
			ad.Prepare();
			Assert.True(Until(() => ad.CanShowBanner() && parents[4].GetComponent<AudioSource>().clip != null));
			Frames(0.2f);
			Assert.Equal((AdmanState.ReadyForPlayback, 1), (ad.GetState(), prepared));
		}
	}
}
