/*
 * Waits delay seconds of unscaled time, then calls GBNHZshow.ShowNow once and destroys itself.
 * DontDestroyOnLoad keeps the wait running across scene loads.
 */
using UnityEngine;

public class GBNHZshowObject : MonoBehaviour
{
    float showTime = 0f;
    bool isInited = false;

	public void Init (float delay)
    {
        this.isInited = true;
        showTime = delay + Time.unscaledTime;
        DontDestroyOnLoad(gameObject);
    }

    private void Update ()
    {
		if(isInited && showTime<Time.unscaledTime)
        {
            GBNHZshow.ShowNow();
            Destroy(gameObject);
        }
	}
}
