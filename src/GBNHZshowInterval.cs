/*
 * Counts down a repeating timer and calls GBNHZshow.ShowNow each time it expires. It fires only
 * when more than delayBetweenLastEvent seconds of unscaled time have passed since the last ad.
 * Otherwise it retries every frame while the timer stays at or below zero.
 */
using UnityEngine;

public class GBNHZshowInterval : MonoBehaviour
{
    public float RemaingTime
    {
        get
        {
            // Clamped so that an overdue timer reports 0 rather than a negative value.
            return Mathf.Clamp(timer, 0, delay);
        }
    }

    private float delay = 0f;
    private float delayBetweenLastEvent = 0f;
    private float timer = 0f;
    private bool isInited = false;

    public void Init(float delay, float delayBetweenLastEvent, float lastRemainingTime)
    {
        this.delay = delay;
        this.delayBetweenLastEvent = delayBetweenLastEvent;
        // A saved remaining time greater than 0 resumes the countdown. Otherwise a full period
        // starts.
        this.timer = lastRemainingTime > 0 ? lastRemainingTime : delay;
        this.isInited = true;
        DontDestroyOnLoad(gameObject);
    }



    void Update ()
    {
        // Uses scaled time, so the countdown freezes while timeScale is 0, for example during an
        // ad paused by PauseOn.
        timer -= Time.deltaTime;
        if (isInited && timer <= 0 && Time.unscaledTime - GBNHZshow.LastAdTime > delayBetweenLastEvent)
        {
            Debug.Log("Сработал триггер интервальной рекламы");
            timer = delay;
            GBNHZshow.ShowNow();
        }

    }
}
