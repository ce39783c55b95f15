/*
 * Fetches a rewarded video on Awake, then polls for it in Update using unscaled time. With
 * loadtime 3.5, polling begins once t drops below 2, about 1.5 s after the fetch. When the video
 * is available it is shown, the button's loading state ends, and this object is destroyed. If t
 * falls below 0 first, loading ends without showing. The display listener pauses play the same way
 * GBNHZshow does.
 */
using UnityEngine;
using Heyzap;

public class GBNHZshowReward : MonoBehaviour
{

    public GameObject btn;
    public int rewardType;
    private bool isPause = false;

    private float t = 0f;
    private float loadtime = 3.5f;
    private float updatetime = 10000f;

    private void Awake()
    {
        loadtime = 3.5f;
        updatetime = 10000;
        ShowReward();
    }
    void GetReward()
    {
        btn.GetComponent<GBNHZbtnReward>().onShow.Invoke();
        // For rewardType 1, the money amount is the "delay" value configured for "reward1", cast
        // to int.
        if (rewardType == 1) { MainManager.Instance.RewardMoney((int)GBNHZinit.GetDelay("reward1")); LANRIDORFlurry.Instance.pSetEventStr("Gold Earned Shop"); }
        else if (rewardType == 2) { }
    }

    void Start()
    {
        HZIncentivizedAd.AdDisplayListener displayListener = new HZIncentivizedAd.AdDisplayListener((string adState, string adTag) =>
        {
            if (adState.Equals("show")) { PauseOn(); }
            // The reward is granted only when the video was watched to the end.
            if (adState.Equals("hide")) { PauseOff(); }
            if (adState.Equals("incentivized_result_complete")) { GetReward(); }
            if (adState.Equals("click")) { }
            if (adState.Equals("failed")) { }
            if (adState.Equals("available")) {  }
            if (adState.Equals("fetch_failed")) {  }
            if (adState.Equals("audio_starting")) {  }
            if (adState.Equals("audio_finished")) { }

        });
        HZIncentivizedAd.SetDisplayListener(displayListener);
    }

    void PauseOn()
    {
        if (Time.timeScale == 0) { isPause = true; }
        Time.timeScale = 0;
        AudioListener.volume = 0;
    }
    void PauseOff()
    {
        Time.timeScale = 1;
        if (isPause) { Time.timeScale = 0; isPause = false; }
        AudioListener.volume = 1;
    }

    public void ShowReward()
    {
        t = loadtime;
        HZIncentivizedAd.Fetch();
    }

    private void Update()
    {
        t -= Time.unscaledDeltaTime;
        if (t < 2)
        {
            if (t < 0) { btn.GetComponent<GBNHZbtnReward>().EndLoading(); Destroy(this.gameObject); }
            if(HZIncentivizedAd.IsAvailable()) { t = updatetime; HZIncentivizedAd.Show(); btn.GetComponent<GBNHZbtnReward>().EndLoading(); Destroy(this.gameObject); }
        }
    }

}
