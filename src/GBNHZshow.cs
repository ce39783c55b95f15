/*
 * Shows interstitial ads in response to named game events and switches ad-related UI buttons on or
 * off. Show counts each trigger per event in PlayerPrefs. On every rate-th trigger, if enough time
 * has passed since LastAdTime, it spawns a GBNHZshowObject that calls ShowNow after the event's
 * delay. StartInterval and StopInterval manage one repeating timer per event and keep its
 * remaining time in PlayerPrefs. A shared display listener pauses time and mutes audio while an ad
 * is on screen. Buttons are hidden in Start and set from the GBNHZinit flags once the cloud load
 * reports completion.
 */
using UnityEngine;
using System.Collections.Generic;
using Heyzap;
using UnityEngine.UI;

public class GBNHZshow : MonoBehaviour
{
    /// <summary>
    /// Unscaled time of the last ShowNow call, or 0 before the first call. Both the per-event gap
    /// check and the interval timers compare against it.
    /// </summary>
    public static float LastAdTime
    {
        get; private set;
    }

    [SerializeField]
    private GameObject[] youtubeButtons = null;

    [SerializeField]
    private GameObject[] crosspromoButtons = null;

    [SerializeField]
    private GameObject[] rewardButtons = null;

    [Header("Privacy Policy")]
    [SerializeField]
    private GameObject privacyPolicyButton = null;

    /// <summary>
    /// Records that the game was already paused when the ad appeared, so PauseOff can restore
    /// timeScale 0 rather than 1.
    /// </summary>
    static bool isPause = false;

    /// <summary>
    /// Created once and shared by every instance. Each Awake registers it with the interstitial API
    /// again.
    /// </summary>
    static HZInterstitialAd.AdDisplayListener displayListener;

    #region Instance
    static GBNHZshow instance;
    public static GBNHZshow Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType<GBNHZshow>();
                if(instance == null)
                {
                    GameObject go = new GameObject("GBNHZshow");
                    instance = go.AddComponent<GBNHZshow>();
                }
            }
            return instance;
        }
    }
    #endregion


    static void WriteToConsole(string txt)
    {
        // Writes only when an object with that name exists and has a Text component.
        if (GameObject.Find("GBNHZConsole") != null) { GameObject.Find("GBNHZConsole").GetComponent<Text>().text = txt; }
    }

    static void SetVolume(float x)
    {
        AudioListener.volume = x;
    }

    static void SetTimeScale(float x)
    {
        Time.timeScale = x;
    }

    private static void PauseOn()
    {
        if (Time.timeScale == 0) { isPause = true; }
        GBNHZshow.SetVolume(0);
        GBNHZshow.SetTimeScale(0);
    }

    /// <summary>
    /// Example: the player paused (timeScale 0), then an ad showed, so PauseOn set isPause. On
    /// hide, timeScale goes to 1 and then straight back to 0, and isPause is cleared. Volume is
    /// always restored to 1.
    /// </summary>
    private static void PauseOff()
    {
        GBNHZshow.SetTimeScale(1);
        if(isPause){ GBNHZshow.SetTimeScale(0); isPause = false; }
        GBNHZshow.SetVolume(1);
    }

    void Awake()
    {
        if (displayListener == null)
        {
            displayListener = new HZInterstitialAd.AdDisplayListener(
       (string adState, string adTag) =>
       {
           if (adState.Equals("show")) { GBNHZshow.PauseOn(); GBNHZshow.WriteToConsole("Ads Show"); }
           if (adState.Equals("hide")) { GBNHZshow.PauseOff(); GBNHZshow.WriteToConsole("Ads Hide"); }
           if (adState.Equals("click")) { }
           if (adState.Equals("failed")) { GBNHZshow.WriteToConsole("Ads Failed"); }
           if (adState.Equals("available")) { GBNHZshow.WriteToConsole("Ads Available"); }
           if (adState.Equals("fetch_failed")) { GBNHZshow.WriteToConsole("Ads Fetch Failed"); }
           if (adState.Equals("audio_starting")) { }
           if (adState.Equals("audio_finished")) { }
       }
     );
        }

        HZInterstitialAd.SetDisplayListener(displayListener);
    }

    void Start()
    {
        DisableAllButtons();
        // If the cloud data has already loaded, OnAdsLoaded runs immediately and the buttons are
        // updated right away.
        GBNHZinit.AddOnLoadListener(OnAdsLoaded);
    }//Start

    void OnAdsLoaded(bool ok)
    {
        UpdateButtonsState();
    }

    /// <summary>
    /// At most one interval timer per event name. The timer objects use DontDestroyOnLoad, so
    /// entries stay valid across scene loads.
    /// </summary>
    static readonly Dictionary<string, GBNHZshowInterval> Intervals = new Dictionary<string, GBNHZshowInterval>();

    /// <summary>
    /// LastAdTime is updated even when no ad is available, so the gap checks count from the
    /// attempt.
    /// </summary>
    public static void ShowNow()
    {
        Debug.Log("Show ADS");
        if (HZInterstitialAd.IsAvailable()) HZInterstitialAd.Show();
        LastAdTime = Time.unscaledTime;
    }

    /// <summary>
    /// A second start for the same event only logs a message. A timer is created only when the
    /// event's rate is above 0, and it resumes from the remaining time saved by StopInterval, if
    /// any.
    /// </summary>
    public static void StartInterval(string evt)
    {
        if(Intervals.ContainsKey(evt))
        {
            Debug.Log("<color=red>Таймер интервальной рекламы по событию \"" + evt + "\" УЖЕ БЫЛ запущен ранее</color>");
            return;
        }
        if (GBNHZinit.GetRate(evt) > 0)
        {
            GameObject go = new GameObject("GBNHZshowInterval");            
            GBNHZshowInterval script = go.AddComponent<GBNHZshowInterval>();
            script.Init(GBNHZinit.GetDelay(evt), GBNHZinit.GetDelayBetweenLastAd(evt), PlayerPrefs.GetFloat("Interval" + evt, 0));
            Intervals[evt] = script;
            Debug.Log("Заущен таймер интервальной рекламы по событию \"" + evt + "\"");
        }
    }
    public static void StopInterval(string evt)
    {
        if (Intervals.ContainsKey(evt))
        {
            // Saves the clamped remaining time, between 0 and delay, so the next StartInterval
            // continues the countdown instead of restarting it.
            PlayerPrefs.SetFloat("Interval" + evt, Intervals[evt].RemaingTime);
            Destroy(Intervals[evt].gameObject);
            Intervals.Remove(evt);
            Debug.Log("Остановлен таймер интервальной рекламы по событию \"" + evt + "\"");
        }
        else
        {
            Debug.Log("<color=red>Таймер интервальной рекламы по событию \"" + evt + "\" УЖЕ остановлен ранее либо не был запущен</color>");
        }
    }
    /// <summary>
    /// The trigger counter persists in PlayerPrefs across sessions. With rate 3, counts 1 and 2 do
    /// nothing and count 3 shows an ad. The ad also needs GetDelayBetweenLastAd seconds since
    /// LastAdTime, unless LastAdTime is below 1.
    /// </summary>
    public static void Show(string evt)
    {
        if (GBNHZinit.IsAdsEnabled() && GBNHZinit.GetRate(evt) > 0)
        {
            PlayerPrefs.SetInt("Ads" + evt, PlayerPrefs.GetInt("Ads" + evt, 0) + 1);
            if(PlayerPrefs.GetInt("Ads" + evt, 0) % GBNHZinit.GetRate(evt) == 0)
            {
                if(Time.unscaledTime >= LastAdTime + GBNHZinit.GetDelayBetweenLastAd(evt) || LastAdTime < 1)
                {
                    float delay = GBNHZinit.GetDelay(evt);
                    Debug.Log("Сработал триггер рекламы \"" + evt + "\"" + (delay > 0 ? " Реклама будет показана через " + delay + "с" : string.Empty));
                    GameObject go = new GameObject("GBNHZshowTemp");
                    var comp = go.AddComponent<GBNHZshowObject>();
                    comp.Init(delay);

                }
                else
                {
                    Debug.Log("Реклама не была показана т.к не прошло достаточно времени с последнего показа рекламы");
                }
            }
        }
    }

     void OnDestroy ()
    {
        GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
    }

    #region Buttons

    private void DisableAllButtons()
    {
        if (privacyPolicyButton != null)
        {
            privacyPolicyButton.SetActive(false);
        }
        if (youtubeButtons != null)
        {            
            foreach (GameObject go in youtubeButtons)
            {
                go.SetActive(false);
            }
        }
        if (crosspromoButtons != null)
        {
            foreach (GameObject go in crosspromoButtons)
            {
                go.SetActive(false);
            }
        }
        if (rewardButtons != null)
        {
            foreach (GameObject go in rewardButtons)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A reward button is shown only when the rate for "reward" plus its rewardType is nonzero; for
    /// example, rewardType 1 reads "reward1". A button without GBNHZbtnReward follows IsAdsEnabled,
    /// which is true.
    /// </summary>
    public void UpdateButtonsState()
    {
        if (privacyPolicyButton != null)
        {
            privacyPolicyButton.SetActive(GBNHZinit.IsPrivacyPolicyEnabled());
        }
        if (youtubeButtons != null)
        {
            foreach (GameObject go in youtubeButtons)
            {
                go.SetActive(GBNHZinit.IsYoutubeEnabled());
            }
        }
        if (crosspromoButtons != null)
        {
            foreach (GameObject go in crosspromoButtons)
            {
                go.SetActive(GBNHZinit.IsCrosspromoEnabled());
            }
        }
        if (rewardButtons != null)
        {
            foreach (GameObject go in rewardButtons)
            {
                GBNHZbtnReward btn = go.GetComponentInChildren<GBNHZbtnReward>();
                if(btn!=null)
                {
                    bool hasRate = GBNHZinit.GetRate("reward" + btn.rewardType) != 0;
                    go.SetActive(GBNHZinit.IsAdsEnabled() ? hasRate : false);
                }
                else
                {
                    Debug.LogWarning("Component GBNHZbtnReward not found");
                    go.SetActive(GBNHZinit.IsAdsEnabled());
                }                
            }
        }
    }

    #endregion
}
