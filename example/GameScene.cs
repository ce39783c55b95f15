// The game's scene, built in code as Unity's scene file and assets would hold it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GURLs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Build
{
    /// <summary>
    /// Filled by End with the scene's top-level objects after they leave the holder. Host searches
    /// only these roots, and Begin clears the list so each build lists just its own objects.
    /// </summary>
    public static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Parent of every object made with a null parent between Begin and End; it exists only during
    /// one build.
    /// </summary>
    static Transform holder;

    /// <summary>
    /// Each known name builds a fresh set of objects through Begin and End. Any other name throws
    /// before anything is made, e.g. "menu" gives the message "Unknown scene menu".
    /// </summary>
    public static void Load(string scene)
    {
        if (scene == "game") Game();
        else if (scene == "testads") TestAdsScene();
        else if (scene == "adman") AdmanScene();
        else throw new ArgumentException("Unknown scene " + scene);
    }

    // Objects are made under an inactive holder, so Awake and OnEnable run once the whole scene is set, as on a scene load.
    static void Begin()
    {
        // Clearing first keeps roots from mixing objects of an earlier build with this one.
        roots.Clear();
        holder = new GameObject("Scene").transform;
        holder.gameObject.SetActive(false);
    }

    static void End()
    {
        // Activating the holder before detaching is what makes its active children run Awake and
        // OnEnable, all in one go, with every reference already wired by the builder.
        holder.gameObject.SetActive(true);
        foreach (Transform t in holder)
        {
            roots.Add(t.gameObject);
            // worldPositionStays is false, so each root keeps its local position, rotation and
            // scale as its world values.
            t.SetParent(null, false);
        }
        // DestroyImmediate removes the holder at once rather than at the end of the frame, so it
        // is gone before the first frame runs.
        UnityEngine.Object.DestroyImmediate(holder.gameObject);
    }

    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        var g = new GameObject(name);
        // A null parent means the holder, so every object built between Begin and End hangs under
        // it. False keeps the new object's local values at their defaults instead of adjusting
        // them for the parent.
        g.transform.SetParent(parent != null ? parent : holder, false);
        // Components are added in the order given, e.g. Image before Button in Btn.
        foreach (var t in comps) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Makes a new child object, adds T as its only extra component and returns that component so
    /// its fields can be set.
    /// </summary>
    static T Comp<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text = "")
    {
        // Each label gets its own new child object; the text defaults to empty.
        var t = Comp<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        // The Image is added to the object before the Button.
        var b = Obj(name, parent, typeof(Image)).AddComponent<Button>();
        // A null action leaves the click list empty, so callers such as NoMoney and UrlButton can
        // add their own listener afterwards.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    // A serialized private field, as the scene file sets it.
    static void Set(object o, string field, object value)
    {
        // GetField returns null for a name the type doesn't declare, so a wrong field name fails
        // here with a NullReferenceException, and SetValue throws if the value's type doesn't fit
        // the field.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    static UnityEvent Event(UnityAction call)
    {
        var e = new UnityEvent();
        // A null call gives an event with no listeners, as used for the round-result alert.
        if (call != null) e.AddListener(call);
        return e;
    }

    static Sprite Spr(string name)
    {
        // Each call makes its own blank 64 by 64 texture with a centered pivot, so two sprites
        // with the same name are still different objects. Host.Show counts filled stat cells by
        // comparing sprite references, not names.
        var s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// Mono clips at 44100 Hz holding seconds times 44100 samples, cut to an int: 0.3 s gives 13230
    /// samples and 90 s gives 3969000. The last argument makes them non-streamed.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

    static Transform Point(string name, Transform parent, Vector3 pos, Vector3 rot)
    {
        // Position and Euler rotation are local to the parent, so MainManager's camera points are
        // offsets from its own object.
        var t = Obj(name, parent).transform;
        t.localPosition = pos;
        t.localRotation = Quaternion.Euler(rot);
        return t;
    }

    // The fighters' animator controller: states, their animation events and the parameters that leave them.
    static RuntimeAnimatorController Controller()
    {
        // T builds a transition into the state named to, guarded by the named parameters.
        AnimTransition T(string to, params string[] conditions) { return new AnimTransition { conditions = conditions, to = to }; }
        // S builds a state lasting length seconds with next as the state named after it; a null
        // next, as for Idle and Death, names none. When evt is given, the function evt is fired at
        // time at, and the state holds the given transitions.
        AnimatorState S(string name, float length, string next, string evt = null, float at = 0, params AnimTransition[] tr)
        {
            var s = new AnimatorState { name = name, length = length, next = next, transitions = tr.ToList() };
            // Each state has at most one animation event; in Attack, OnAnimAtk fires at 0.3 s of
            // 0.6 s.
            if (evt != null) s.events.Add(new AnimEvent { time = at, function = evt });
            return s;
        }
        // Only Idle and Block have transitions. Idle lists HeavyAttack first because its
        // conditions, ATK and Heavy, include Attack's single ATK condition. Every state except
        // Idle and Death names Idle as next.
        return new RuntimeAnimatorController
        {
            states = new List<AnimatorState>
            {
                S("Idle", 1, null, null, 0, T("HeavyAttack", "ATK", "Heavy"), T("Attack", "ATK"), T("Block", "BLK")),
                S("Emotion", 1.5f, "Idle", "OnAnimReadyToFight", 1.4f),
                S("Attack", 0.6f, "Idle", "OnAnimAtk", 0.3f),
                S("HeavyAttack", 0.9f, "Idle", "OnAnimAtk", 0.5f),
                S("Block", 0.3f, "Idle", "OnAnimBlock", 0.25f, T("Rewind", "REWIND")),
                S("Rewind", 0.3f, "Idle"),
                S("Hit", 0.5f, "Idle"),
                S("Death", 1, null, "OnAnimDeath", 0.9f),
            }
        };
    }

    // A blank fighter model prefab with its animator and effects.
    static GameObject Model(string name, Transform prefabs, RuntimeAnimatorController ctrl, ParticleEmitter blood)
    {
        // The model root sits under the inactive prefabs holder, so it stays active but never
        // runs. Skin copies of it carry every part added below.
        var g = Obj(name, prefabs);
        g.AddComponent<Animator>().runtimeAnimatorController = ctrl;
        var fx = g.AddComponent<BattleEffects>();
        // One trail object per stance, each a child of the model.
        fx.superUpper = new[] { Obj("TrailUpper", g.transform) };
        fx.superNormal = new[] { Obj("TrailNormal", g.transform) };
        fx.superLower = new[] { Obj("TrailLower", g.transform) };
        // The dodge particles and both blood emitters are children of the model.
        fx.dodgeEffect = Comp<ParticleSystem>("Dodge", g.transform);
        fx.littleBlood = Comp<BloodEmitter>("LittleBlood", g.transform);
        // Both blood emitters reuse the one shared BloodParticles emitter: little blood lists it
        // once, lots of blood three times.
        fx.littleBlood.emitters = new[] { blood };
        fx.lotOfBlood = Comp<BloodEmitter>("LotOfBlood", g.transform);
        fx.lotOfBlood.emitters = new[] { blood, blood, blood };
        return g;
    }

    static AFCharacterData Character(string code, GameObject model, bool playable, params GameObject[] skins)
    {
        var c = ScriptableObject.CreateInstance<AFCharacterData>();
        // name, codeName and myName all receive the same code string, e.g. "ninja".
        c.name = c.codeName = c.myName = code;
        c.modelPrefab = model;
        // With no skins passed the list is empty, as for boxer and giant.
        c.skins = skins.ToList();
        c.isPlayable = playable;
        // Every character built here can be an opponent; only isPlayable differs between them.
        c.isOpponentable = true;
        // 1.2 is the starting value; Game raises the giant's to 1.6 afterwards.
        c.fightDistance = 1.2f;
        // Clip names are prefixed by the code, e.g. ninjaHit at 0.3 s, ninjaHeavyHit at 0.5 s and
        // ninjaDeath at 1.2 s.
        c.soundSetup = new AFCharacterSound
        {
            normalAttack = new[] { Clip(code + "Hit", 0.3f) },
            superAttack = new[] { Clip(code + "HeavyHit", 0.5f) },
            death = new[] { Clip(code + "Death", 1.2f) },
        };
        return c;
    }

    static AiSetup Ai(string name, Transform parent, int repeat, int attackAfterRepeat, int response, int changeBefore, int dodge, int heavy)
    {
        // The six numbers map to the fields in argument order, so Ai("AiCareful", ..., 40, 30, 60,
        // 20, 10, 15) gives toRepeatStance 40 and toHeavyAttack 15.
        var a = Comp<AiSetup>(name, parent);
        a.toRepeatStance = repeat;
        a.toAttackAfterRepeatStance = attackAfterRepeat;
        a.toStanceResponseAfterAttack = response;
        a.toChangeStanceBeforeAttack = changeBefore;
        a.toDodgeInsteadOfBlock = dodge;
        a.toHeavyAttack = heavy;
        return a;
    }

    static GameObject Blinker(string name, Transform parent, UnityAction call)
    {
        // The blinker object also gets an Image, added before the BlinkerScript.
        var b = Obj(name, parent, typeof(Image)).AddComponent<BlinkerScript>();
        b.totalBlinkTime = 0.5f;
        b.functionToCall = Event(call);
        // The loading label is a sibling of the blinker under the same parent, not its child, so
        // the blinker's own active state doesn't switch it.
        b.objLoading = Label(name + "Loading", parent, "...").gameObject;
        b.objLoading.SetActive(false);
        // Both start inactive. The object returned is the blinker's, which is what the screens
        // store.
        b.gameObject.SetActive(false);
        return b.gameObject;
    }

    static Text Alert(string name, Transform parent, UnityAction onDisable, string text = "")
    {
        var t = Label(name, parent, text);
        // The alert is a Text label with AlertScript on the same object.
        var a = t.gameObject.AddComponent<AlertScript>();
        a.timeToScale = 0.4f;
        a.timeToFade = 0.6f;
        // The given listener goes into the alert's onDisable event; null leaves that event empty.
        a.onDisable = Event(onDisable);
        // Every alert starts hidden.
        t.gameObject.SetActive(false);
        return t;
    }

    /// <summary>
    /// The position in this array is the stat index: Stats passes it to upgrade, so Health is 0 and
    /// Bleed is 6.
    /// </summary>
    static readonly string[] statNames = { "Health", "Regen", "Endurance", "Weapon", "Armor", "Crit", "Bleed" };

    static StatsView Stats(string name, Transform parent, Action<int> upgrade)
    {
        var sv = Comp<StatsView>(name, parent);
        // Each StatsView gets its own pair of cell sprites, so references from one view don't
        // match another's.
        sv.filled = Spr("CellFilled");
        sv.empty = Spr("CellEmpty");
        sv.statsArray = statNames.Select((s, i) =>
        {
            // Each row is named after the view plus the stat, e.g. StatsHealth. Host.Show cuts off
            // the view's name to print just Health.
            var v = Comp<OneStatView>(name + s, sv.transform);
            v.imgParent = Obj("Bar", v.transform).transform;
            // Ten image cells per bar; Host.Show reports a stat's level as the number of these
            // whose sprite is the view's filled sprite.
            for (int k = 0; k < 10; k++) Obj("Cell" + k, v.imgParent, typeof(Image));
            // A null upgrade builds a view without upgrade buttons or costs, as for DemoStats.
            if (upgrade != null)
            {
                // i is the Select index parameter, a separate value for each row, so each button
                // passes its own stat, e.g. UpgradeBleed calls upgrade(6).
                v.btnUpgrade = Btn("Upgrade" + s, v.transform, () => upgrade(i));
                v.imgUpgradeCost = Obj("CostImage" + s, v.transform, typeof(Image)).GetComponent<Image>();
                // The cost label is a child of the cost image.
                Label("Cost" + s, v.imgUpgradeCost.transform);
            }
            return v;
        }).ToArray();
        return sv;
    }

    // The no-money panel: the reward ad button (listed in GBNHZshow's reward buttons) and a close button.
    static GameObject NoMoney(Transform parent, List<GameObject> rewards)
    {
        var panel = Obj("NoMoneyPanel", parent);
        Label("NoMoneyText", panel.transform, "NOT ENOUGH MONEY");
        // Built with no click action: the button's only listener is the reward component's
        // OnClick, added below.
        var b = Btn("Reward", panel.transform, null);
        var r = b.gameObject.AddComponent<GBNHZbtnReward>();
        // Once the reward component fires onShow, the panel hides itself.
        r.onShow = Event(() => panel.SetActive(false));
        r.loading = Label("RewardLoading", panel.transform, "LOADING AD...").gameObject;
        r.loading.SetActive(false);
        b.onClick.AddListener(r.OnClick);
        // The Fake and Copy components sit on the reward button and on the hint label.
        b.gameObject.AddComponent<FakeRewardButton>();
        Label("RewardHint", panel.transform, "WATCH A VIDEO FOR COINS").gameObject.AddComponent<CopyFakeRewardActive>();
        Btn("CloseNoMoney", panel.transform, () => panel.SetActive(false));
        // Collected so Game can hand every reward button to GBNHZshow once both no-money panels
        // exist.
        rewards.Add(b.gameObject);
        // The panel starts hidden; the screens hold it as noMoneyPanel.
        panel.SetActive(false);
        return panel;
    }

    static Button UrlButton(string name, Transform parent, bool policy, bool moreGames = false)
    {
        var b = Btn(name, parent, null);
        var u = b.gameObject.AddComponent<BtnUrl>();
        // isMoreGames is written through Set, like the other serialized fields.
        Set(u, "isMoreGames", moreGames);
        // The cast gives the conditional a delegate type, since two method groups alone have none.
        // Policy buttons get OpenPolicy, all others OpenGameURL.
        b.onClick.AddListener(policy ? (UnityAction)u.OpenPolicy : u.OpenGameURL);
        return b;
    }

    static void Game()
    {
        // Everything below is made under the inactive holder until End at the bottom.
        Begin();

        // Assets: prefab roots stay active under an inactive holder, so copies come out active and the originals never run.
        var prefabs = Obj("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        var ctrl = Controller();
        // One particle emitter, shared by the blood effects of every model.
        var blood = Comp<ParticleEmitter>("BloodParticles", prefabs);
        // Skins are copies of an already built model, made after its animator and effects are in
        // place, so each skin has them too; the copy lands under prefabs beside the original.
        GameObject Skin(GameObject model, string name)
        {
            var s = UnityEngine.Object.Instantiate(model, prefabs);
            s.name = name;
            return s;
        }
        var brawler = Model("Brawler", prefabs, ctrl, blood);
        var ninja = Model("Ninja", prefabs, ctrl, blood);
        var config = ScriptableObject.CreateInstance<AFConfigData>();
        // The list index is used right below: 0 is brawler, 1 boxer, 2 ninja, 3 giant. Reordering
        // the list moves those settings onto other characters.
        config.characters = new List<AFCharacterData>
        {
            Character("brawler", brawler, true, Skin(brawler, "BrawlerStreet"), Skin(brawler, "BrawlerGold")),
            Character("boxer", Model("Boxer", prefabs, ctrl, blood), true),
            Character("ninja", ninja, true, Skin(ninja, "NinjaShadow"), Skin(ninja, "NinjaCrimson")),
            Character("giant", Model("Giant", prefabs, ctrl, blood), false),
        };
        config.characters[0].hasIntroEmotion = true;
        // Only the ninja overrides the follow camera, with its own offset and rotation.
        config.characters[2].isOverrideFollow = true;
        config.characters[2].camOffsetPos = new Vector3(0, 1.8f, 3.5f);
        config.characters[2].camRotation = new Vector3(12, 180, 0);
        config.characters[3].fightDistance = 1.6f;
        // Each location's prefab is an empty object of the same name under prefabs.
        config.locations = new[] { "Dojo", "Harbour", "Rooftop" }.Select(n => new Location { name = n, prefab = Obj(n, prefabs) }).ToList();
        config.enemyMightUseSkins = config.playerMightUseSkins = true;

        // Camera and AudioListener are added first, then the follow and intro components on the
        // same object.
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        var follow = cam.AddComponent<PlayerFollow>();
        follow.offsetPos = new Vector3(0, 2, 3);
        follow.offsetRot = new Vector3(15, 180, 0);
        follow.transitionSpeed = 5;
        var intro = cam.AddComponent<CameraIntro>();
        intro.speed = 90;
        // CameraIntro is added disabled, while PlayerFollow stays enabled.
        intro.enabled = false;
        Obj("EventSystem", null, typeof(EventSystem));
        Obj("OneAudience", null, typeof(OneAudienceUnity));

        var managers = Obj("Managers", null).transform;
        var mm = Comp<MainManager>("MainManager", managers);
        // Four camera points as children of MainManager: the menu straight on at z 4, the fighters
        // and stats views shifted one unit to either side and turned to 195 and 165 degrees, and
        // skins closer and lower.
        mm.camPointMenu = Point("CamPointMenu", mm.transform, new Vector3(0, 1.5f, 4), new Vector3(10, 180, 0));
        mm.camPointFighters = Point("CamPointFighters", mm.transform, new Vector3(1, 1.5f, 3.5f), new Vector3(10, 195, 0));
        mm.camPointStats = Point("CamPointStats", mm.transform, new Vector3(-1, 1.5f, 3.5f), new Vector3(10, 165, 0));
        mm.camPointSkins = Point("CamPointSkins", mm.transform, new Vector3(0, 1.2f, 2.5f), new Vector3(5, 180, 0));
        mm.camHeightUpper = 0.4f;
        mm.camHeightLower = -0.4f;
        Comp<FightersManager>("FightersManager", managers);
        Comp<LocationsManager>("LocationsManager", managers);
        var rm = Comp<ResourcesManager>("ResourcesManager", managers);
        // Two resources, one for the player and one for the AI, as children of the resources
        // manager.
        rm.resourceP1 = Comp<FighterResource>("ResourceP1", rm.transform);
        rm.resourceAI = Comp<FighterResource>("ResourceAI", rm.transform);
        var stances = Comp<StanceAnimationUtility>("StanceAnimationUtility", managers);
        // The stance agent template lives under prefabs, so it stays inactive in the hierarchy.
        stances.agentPrefab = Comp<StanceAgent>("StanceAgent", prefabs);
        stances.secToChangeStance = 0.5f;
        var ai = Comp<AiSetupSelector>("AiSetupSelector", managers);
        // The two AI profiles differ in every number, e.g. toHeavyAttack 15 against 40.
        ai.setups = new[] { Ai("AiCareful", ai.transform, 40, 30, 60, 20, 10, 15), Ai("AiAggressive", ai.transform, 20, 70, 30, 40, 5, 40) };
        var sound = Comp<SoundManager>("SoundManager", managers);
        sound.enemyVolume = 0.8f;
        sound.musicMenu = Clip("MenuMusic", 90);
        sound.musicGame = Clip("BattleMusic", 120);
        // Eight AudioSource children are made under SoundManager, none given a clip here.
        for (int i = 0; i < 8; i++) Comp<AudioSource>("Source" + i, sound.transform);
        Comp<MenuFighters>("MenuFighters", managers);
        Comp<BattleFighters>("BattleFighters", managers);
        // One style per TextStyleType value in enum order, with size 20 + 4 × index and an outline
        // on even indexes: index 0 is 20 with an outline, 1 is 24 without, 2 is 28 with.
        Comp<TextStylesBase>("TextStylesBase", managers).styles = Enum.GetValues(typeof(TextStyleType)).Cast<TextStyleType>().Select((t, i) =>
            new TStyle { type = t, textColor = Color.white, textSize = 20 + 4 * i, shadowOffset = new Vector2(2, -2), useOutline = i % 2 == 0, outlineOffset = new Vector2(1, -1) }).ToArray();
        // Private fields on the ad components are set with Set, as the scene file would set them.
        Set(Comp<GBNHZinit>("GBNHZinit", managers), "cloudAdsId", "balance");
        var show = Comp<GBNHZshow>("GBNHZshow", managers);
        Comp<LANRIDORFlurryAdapter>("FlurryAdapter", managers).postfix = "_Free";
        Comp<OneAudienceStart>("OneAudienceStart", managers);
        Comp<GameCenterInit>("GameCenterInit", managers);

        // Filled by each NoMoney call below and passed to GBNHZshow near the end.
        var rewards = new List<GameObject>();
        var canvas = Obj("Canvas", null).transform;

        var smm = Comp<ScreenMainMenu>("ScreenMainMenu", canvas);
        var title = Label("Title", smm.transform, "DUEL");
        title.gameObject.AddComponent<TextStyle>().type = TextStyleType.TOP_SHOP_TEXT;
        Set(title.gameObject.AddComponent<LANRIDORTextLocalizator>(), "textKey", "title");
        // Start's first listener is StartGame; the adapter's "Start Game" event is added as a
        // second listener.
        var start = Btn("Start", smm.transform, smm.StartGame);
        var adapter = start.gameObject.AddComponent<LANRIDORFlurryAdapterAdapter>();
        start.onClick.AddListener(() => adapter.pSetEventStr("Start Game"));
        // Start, PrevArena and NextArena get explicit positions and are the three buttons handed
        // to Resizer later.
        start.transform.localPosition = new Vector3(120, -200, 0);

        var sfl = Comp<ScreenFirstLaunch>("ScreenFirstLaunch", canvas);
        var t0 = sfl.transform;
        Label("ChooseTitle", t0, "CHOOSE YOUR FIGHTER");
        sfl.fighterName = Label("FirstFighterName", t0).gameObject;
        Btn("PrevFighter", t0, sfl.PrevFighter);
        Btn("NextFighter", t0, sfl.NextFighter);
        sfl.buttonAccept = Btn("Accept", t0, sfl.AcceptFighter).gameObject;
        // The blinker's event calls ShowNewFighter.
        sfl.blinker = Blinker("Blinker", t0, sfl.ShowNewFighter);
        // The privacy button opens the policy and also carries the two Fake and Copy policy
        // components.
        var privacy = UrlButton("Privacy", t0, true);
        privacy.gameObject.AddComponent<FakePolicyButton>();
        privacy.gameObject.AddComponent<CopyFakePolicyActive>();

        var sfs = Comp<ScreenFighterSelect>("ScreenFighters", canvas);
        var t1 = sfs.transform;
        sfs.money = Label("Money", t1);
        sfs.money.gameObject.AddComponent<TextStyle>().type = TextStyleType.SHOP_NUMBERS;
        var tabs = Comp<MainSwitcher>("Tabs", t1);
        Sprite tabOff = Spr("TabOff"), tabOn = Spr("TabOn");
        // Each tab starts on tabOff and shares the two sprites. The screen handler is added before
        // the switcher's OnClick.
        ImageSwitcher Tab(string name, UnityAction onClick)
        {
            var b = Btn(name, tabs.transform, onClick);
            var s = b.gameObject.AddComponent<ImageSwitcher>();
            s.defaultSprite = tabOff;
            s.sprites = new[] { tabOff, tabOn };
            b.onClick.AddListener(s.OnClick);
            return s;
        }
        // The fighters tab is also MainSwitcher's normal tab.
        tabs.normal = Tab("TabFighters", sfs.OnTabFightersClick);
        // The screen keeps each tab's Image, the one Btn added.
        sfs.tabFighters = tabs.normal.GetComponent<Image>();
        sfs.tabStats = Tab("TabStats", sfs.OnTabStatsClick).GetComponent<Image>();
        sfs.tabSkins = Tab("TabSkins", sfs.OnTabSkinsClick).GetComponent<Image>();
        var af = Obj("AreaFighters", t1).transform;
        sfs.areaFighters = af.gameObject;
        sfs.txtFightersName1 = Label("FighterName", af);
        Btn("PrevFighter", af, sfs.PrevFighter);
        Btn("NextFighter", af, sfs.NextFighter);
        sfs.fighterSelected = Label("FighterSelected", af, "SELECTED").gameObject;
        sfs.btnSelectFighter = Btn("SelectFighter", af, sfs.SelectDisplayedFighter).gameObject;
        var hire = Obj("HireGroup", af).transform;
        sfs.groupHireFighter = hire.gameObject;
        Btn("Hire", hire, sfs.OnHireBtnPress);
        sfs.txtCostFighter = Label("FighterCost", hire);
        // Demo stats show levels only, without upgrade buttons.
        sfs.demoStats = Stats("DemoStats", af, null);
        var ast = Obj("AreaStats", t1).transform;
        sfs.areaStats = ast.gameObject;
        sfs.txtFightersName2 = Label("StatsFighterName", ast);
        // Upgrade buttons call UpgradeStat with the stat index, 0 for Health through 6 for Bleed.
        sfs.customizableStats = Stats("Stats", ast, sfs.UpgradeStat);
        var ask = Obj("AreaSkins", t1).transform;
        sfs.areaSkins = ask.gameObject;
        sfs.skinName = Label("SkinName", ask);
        Btn("PrevSkin", ask, sfs.PrevSkin);
        Btn("NextSkin", ask, sfs.NextSkin);
        sfs.skinSelected = Label("SkinSelected", ask, "SELECTED").gameObject;
        sfs.btnSelectSkin = Btn("SelectSkin", ask, sfs.SelectDisplayedSkin).gameObject;
        var buy = Obj("BuySkinGroup", ask).transform;
        sfs.groupBuySkin = buy.gameObject;
        Btn("BuySkin", buy, sfs.OnBuySkinBtnPress);
        sfs.skinPrice = Label("SkinPrice", buy);
        // The stats and skins areas start hidden, leaving the fighters area as the one shown.
        ast.gameObject.SetActive(false);
        ask.gameObject.SetActive(false);
        // Names such as Back, Money, Replay and Menu repeat across screens. Host.Click takes the
        // first active match, so only the visible screen's button is hit.
        Btn("Back", t1, sfs.BackToMM);
        Btn("ToArena", t1, sfs.ToSelectLocation);
        // Each of the two shopping screens gets its own no-money panel and reward button.
        sfs.noMoneyPanel = NoMoney(t1, rewards);

        var sl = Comp<ScreenLocations>("ScreenLocations", canvas);
        var t2 = sl.transform;
        sl.money = Label("Money", t2);
        sl.locationName = Label("ArenaName", t2);
        sl.btnPrev = Btn("PrevArena", t2, sl.PrevLocation).gameObject;
        sl.btnNext = Btn("NextArena", t2, sl.NextLocation).gameObject;
        sl.btnPrev.transform.localPosition = new Vector3(-300, 0, 0);
        sl.btnNext.transform.localPosition = new Vector3(300, 0, 0);
        sl.btnFight = Btn("ToDifficulty", t2, sl.ToDifficulty).gameObject;
        // The arena buy button and price are children of ArenaLocked, so they show and hide with
        // it.
        var locked = Obj("ArenaLocked", t2).transform;
        sl.locationUnavailable = locked.gameObject;
        Btn("BuyArena", locked, sl.BuyLocation);
        sl.locationPrice = Label("ArenaPrice", locked);
        Btn("Back", t2, sl.BackToFighters);
        sl.blinker = Blinker("ArenaBlinker", t2, sl.LocationChange);
        sl.noMoneyPanel = NoMoney(t2, rewards);

        var sd = Comp<ScreenDifficulty>("ScreenDifficulty", canvas);
        sd.groupDifficulty = Obj("Levels", sd.transform).transform;
        Sprite on = Spr("LevelSelected"), off = Spr("LevelNotSelected");
        // Levels 1 to 10 inclusive; each view keeps its number and shares the two selection
        // sprites.
        for (int i = 1; i <= 10; i++)
        {
            var dv = Comp<DifficultyView>("Difficulty" + i, sd.groupDifficulty);
            dv.thisDifficulty = i;
            dv.selected = on;
            dv.notSelected = off;
            // The click button is a child of the view, named Level plus the number, e.g. Level3.
            Btn("Level" + i, dv.transform, dv.OnClick);
            dv.thisText = Label("LevelText" + i, dv.transform);
            dv.recommended = Label("Recommended" + i, dv.transform, "RECOMMENDED").gameObject;
        }
        sd.enemyLevel = Label("EnemyLevel", sd.transform);
        Btn("Back", sd.transform, sd.BackToLocations);
        Btn("Fight", sd.transform, sd.ToBattle);

        var battle = Obj("ScreenBattle", canvas);
        // BattleManager and PauseManager share the battle screen object, so the pause buttons
        // below reach the same PauseManager.
        var bm = battle.AddComponent<BattleManager>();
        var pause = battle.AddComponent<PauseManager>();
        var t3 = battle.transform;
        var top = Obj("TopPanel", t3).transform;
        bm.topPanel = top.gameObject;
        bm.txtNameP1 = Label("NameP1", top);
        bm.txtNameAI = Label("NameAI", top);
        bm.txtRoundTime = Label("RoundTime", top);
        bm.txtRoundTime.gameObject.AddComponent<TextStyle>().type = TextStyleType.COUNTDOWN_NUMBER;
        Sprite noWin = Spr("NoWin"), win = Spr("Win");
        // Both win indicators share the two sprites.
        WinsIndicator Wins(string name)
        {
            var w = Obj(name, top, typeof(Image)).AddComponent<WinsIndicator>();
            w.noWin = noWin;
            w.win = win;
            return w;
        }
        bm.winsP1 = Wins("WinsP1");
        bm.winsAI = Wins("WinsAI");
        bm.bleedingP1 = Label("BleedingP1", top, "BLEEDING").gameObject;
        bm.bleedingAI = Label("BleedingAI", top, "BLEEDING").gameObject;
        bm.healthFillP1 = Comp<Image>("HealthP1Fill", top);
        bm.healthFillAI = Comp<Image>("HealthAIFill", top);
        bm.staminaFillP1 = Comp<Image>("StaminaP1Fill", top);
        bm.staminaFillAI = Comp<Image>("StaminaAIFill", top);
        // Only the player has a low-stamina indicator; it blinks in a 0.6 s loop.
        var low = Obj("StaminaLow", top, typeof(Image));
        var blink = low.AddComponent<BlinkingIndicator>();
        blink.totalTime = 0.6f;
        blink.loop = true;
        Label("StaminaLowText", low.transform, "LOW STAMINA");
        bm.staminaLowP1 = low;
        Btn("Pause", top, () => pause.SetPause(true));
        var ctl = Obj("Controls", t3).transform;
        bm.allControls = ctl.gameObject;
        // Stance values passed: 1 for upper, 0 for normal, -1 for lower.
        bm.btnStanceUpper = Btn("StanceUpper", ctl, () => bm.PlayerChangeStance(1));
        bm.btnStanceNormal = Btn("StanceNormal", ctl, () => bm.PlayerChangeStance(0));
        bm.btnStanceLower = Btn("StanceLower", ctl, () => bm.PlayerChangeStance(-1));
        bm.enemyGui = Comp<EnemyGUI>("EnemyStance", ctl);
        bm.enemyGui.imgStanceUpper = Label("EnemyUpper", bm.enemyGui.transform, "ENEMY STANCE: UPPER").gameObject;
        bm.enemyGui.imgStanceNormal = Label("EnemyNormal", bm.enemyGui.transform, "ENEMY STANCE: NORMAL").gameObject;
        bm.enemyGui.imgStanceLower = Label("EnemyLower", bm.enemyGui.transform, "ENEMY STANCE: LOWER").gameObject;
        bm.btnAttackStandart = Btn("Attack", ctl, bm.PlayerAttackStandart);
        bm.btnAttackHeavy = Btn("HeavyAttack", ctl, bm.PlayerAttackHeavy);
        // Block has no click action. It works by holding, through pointer down and up on an
        // EventTrigger, which is what Host's press and release commands send.
        bm.btnBlock = Btn("Block", ctl, null);
        var trigger = bm.btnBlock.gameObject.AddComponent<EventTrigger>();
        void Pointer(EventTriggerType id, UnityAction call)
        {
            var e = new EventTrigger.Entry { eventID = id };
            // The event data argument is dropped, because the battle handlers take none.
            e.callback.AddListener(d => call());
            trigger.triggers.Add(e);
        }
        Pointer(EventTriggerType.PointerDown, bm.PlayerBlockDown);
        Pointer(EventTriggerType.PointerUp, bm.PlayerBlockUp);
        // Each alert's onDisable event holds the battle call given: AlertReady holds
        // AfterPlayersReady, AlertFight RoundStart and AlertBreak EndRound, while AlertResult
        // holds none.
        bm.alertReady = Alert("AlertReady", t3, bm.AfterPlayersReady);
        // The fight alert is stored as a GameObject, the others as Text.
        bm.alertFight = Alert("AlertFight", t3, bm.RoundStart, "FIGHT!").gameObject;
        bm.alertBreak = Alert("AlertBreak", t3, bm.EndRound);
        bm.alertRoundResult = Alert("AlertResult", t3, null);
        var tut = Comp<TutorialScript>("Tutorial", t3);
        // Two pages advanced by TutorialNext; the tutorial object starts hidden.
        tut.panels = new[]
        {
            Label("TutorialPage1", tut.transform, "CHANGE STANCE WITH THE UPPER, NORMAL AND LOWER BUTTONS").gameObject,
            Label("TutorialPage2", tut.transform, "ATTACK, HEAVY ATTACK, AND HOLD BLOCK AGAINST ATTACKS IN YOUR STANCE").gameObject,
        };
        Btn("TutorialNext", tut.transform, tut.NextStage);
        tut.gameObject.SetActive(false);
        bm.tutorialPanel = tut.gameObject;
        var pp = Comp<adsPause>("PausePanel", t3);
        // The adsPause object is what PauseManager holds as panelPause.
        pause.panelPause = pp.gameObject;
        Label("PauseTitle", pp.transform, "PAUSE");
        var ytPause = Btn("PauseYouTube", pp.transform, null);
        // The ButtonYouTube component is created inline and its OpenUrlYouTube becomes the
        // button's listener.
        ytPause.onClick.AddListener(ytPause.gameObject.AddComponent<ButtonYouTube>().OpenUrlYouTube);
        pp.y = ytPause.gameObject;
        // ShowNow is static, so it needs no GBNHZshow instance.
        pp.c = Btn("PauseCrosspromo", pp.transform, GBNHZshow.ShowNow).gameObject;
        Btn("Resume", pp.transform, () => pause.SetPause(false));
        Btn("Replay", pp.transform, pause.Replay);
        Btn("Menu", pp.transform, pause.ToMenu);
        // The pause panel starts hidden.
        pp.gameObject.SetActive(false);

        var se = Comp<ScreenEndBattle>("ScreenEndBattle", canvas);
        se.winOrLose = Label("Result", se.transform);
        se.rewardText = Label("RewardAmount", se.transform);
        se.win = Obj("WinPicture", se.transform, typeof(Image));
        se.lose = Obj("LosePicture", se.transform, typeof(Image));
        Btn("Replay", se.transform, se.Replay);
        Btn("Menu", se.transform, se.ToMenu);

        // MainManager gets every screen; Host.Show checks them in this same order.
        mm.screenMM = smm.gameObject;
        mm.screenFirstLaunch = sfl.gameObject;
        mm.screenFighters = sfs.gameObject;
        mm.screenLocations = sl.gameObject;
        mm.screenDifficulty = sd.gameObject;
        mm.screenBattleGUI = battle;
        mm.screenEndBattle = se.gameObject;
        // Every screen except the main menu starts hidden, so the main menu is the screen
        // Host.Show reports first.
        foreach (var s in new[] { sfl.gameObject, sfs.gameObject, sl.gameObject, sd.gameObject, battle, se.gameObject }) s.SetActive(false);
        canvas.gameObject.AddComponent<Resizer>().btn = new[] { start.gameObject, sl.btnPrev, sl.btnNext };

        // Links shown with the main menu (and the pause panel): ShowHide turns its children on and off.
        var urls = Obj("CanvasURLs", null, typeof(ShowHide)).transform;
        // This policy button goes to GBNHZshow as privacyPolicyButton.
        var policy = UrlButton("Policy", urls, true);
        var rate = Comp<RateAs>("Rate", urls);
        // Five star slots, with index 0 for star 1.
        rate.starsOn = new GameObject[5];
        rate.starsOff = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // n is copied on each pass because lambdas capture the for variable itself, which ends
            // at 5; without the copy every star would call RateAsButton(6).
            int n = i + 1;
            var star = Btn("Star" + n, rate.transform, () => rate.RateAsButton(n));
            rate.starsOn[i] = Obj("Star" + n + "On", star.transform, typeof(Image));
            // The lit stars start off and the unlit ones on.
            rate.starsOn[i].SetActive(false);
            rate.starsOff[i] = Obj("Star" + n + "Off", star.transform, typeof(Image));
        }
        // Only MoreGames sets isMoreGames; Store is a plain game URL button.
        UrlButton("MoreGames", urls, false, true);
        UrlButton("Store", urls, false);
        var forYT = Obj("ForYT", urls);
        var yt = Btn("YouTube", forYT.transform, null);
        yt.onClick.AddListener(yt.gameObject.AddComponent<ButtonYouTube>().OpenUrlYouTube);
        var forXP = Obj("ForXP", urls);
        var xp = Btn("Crosspromo", forXP.transform, GBNHZshow.ShowNow);
        // The YouTube and crosspromo holders are the same objects for the main menu and the pause
        // panel.
        smm.yold = pp.yold = forYT;
        smm.cold = pp.cold = forXP;
        Set(show, "youtubeButtons", new[] { yt.gameObject });
        Set(show, "crosspromoButtons", new[] { xp.gameObject });
        // ToArray copies the two reward buttons made by the NoMoney panels.
        Set(show, "rewardButtons", rewards.ToArray());
        Set(show, "privacyPolicyButton", policy.gameObject);

        var loading = Obj("CanvasLoading", null, typeof(CanvasLoading));
        var anim = Label("LoadingText", loading.transform).gameObject.AddComponent<LoadingAnim>();
        // Four texts, each one dot longer, with delta set to 0.3.
        anim.texts = new[] { "LOADING", "LOADING.", "LOADING..", "LOADING..." };
        anim.delta = 0.3f;

        // Activates and detaches everything built above, filling roots.
        End();
    }
}
