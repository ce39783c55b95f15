// The ads test scene (TestAds) and the audio-ad example scene (Adman).
using System;
using Adman;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Build
{
    static void TestAdsScene()
    {
        Begin();
        Obj("EventSystem", null, typeof(EventSystem));
        var ads = Obj("Ads", null).transform;
        // Cloud ads are turned off through the private field useCloudAds.
        Set(Comp<GBNHZinit>("GBNHZinit", ads), "useCloudAds", false);
        Comp<GBNHZshow>("GBNHZshow", ads);
        var canvas = Obj("Canvas", null).transform;
        var test = Comp<TestAds>("TestAds", canvas);
        Set(test, "bookId", "testads");
        Set(test, "charText", Label("CharText", test.transform));
        Set(test, "loadingPanel", Label("LoadingPanel", test.transform, "LOADING...").gameObject);
        Btn("Restart", test.transform, test.Restart);
        var b = Btn("Reward", test.transform, null);
        var r = b.gameObject.AddComponent<GBNHZbtnReward>();
        // rewardType is set to 2, and a shown ad calls test.Reward through onShow.
        r.rewardType = 2;
        r.onShow = Event(test.Reward);
        r.loading = Label("RewardLoading", test.transform, "LOADING AD...").gameObject;
        r.loading.SetActive(false);
        b.onClick.AddListener(r.OnClick);
        Label("GBNHZConsole", canvas);
        End();
    }

    static void AdmanScene()
    {
        Begin();
        Obj("EventSystem", null, typeof(EventSystem));
        // A null parent puts AdmanDemo under the holder, so its Awake runs when End activates the
        // scene.
        var demo = Comp<AdmanDemo>("AdmanDemo", null);
        demo.state = Label("AdmanState", demo.transform);
        // global:: reaches the Adman class inside the Adman namespace brought in by the using.
        // Each lambda reads demo.adman when clicked, not now: adman is still null during the build
        // and is made in Awake.
        foreach (var (name, call) in new (string, Action<global::Adman.Adman>)[]
        {
            ("Prepare", a => a.Prepare()), ("Play", a => a.Play()), ("Pause", a => a.Pause()), ("Resume", a => a.Resume()),
            ("Rewind", a => a.Rewind()), ("Stop", a => a.Stop()), ("Show", a => a.Show()),
        })
            Btn(name, demo.transform, () => call(demo.adman));
        End();
    }
}

// The audio-ad example's scene object: holds the SDK instance (app 1000) and shows its state.
public class AdmanDemo : MonoBehaviour
{
    public Text state;
    /// <summary>
    /// Created in Awake, so it is null until the scene is activated.
    /// </summary>
    public global::Adman.Adman adman;

    void Awake()
    {
        adman = new global::Adman.Adman(this, new AdmanId(1000));
    }

    void Update()
    {
        // Written every frame; state was set by AdmanScene before Awake ran.
        state.text = adman.GetState().ToString();
    }
}
