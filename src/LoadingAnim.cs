/*
 * Cycles a Text component through texts, moving to the next entry every delta seconds. It measures
 * with unscaled time, so it keeps going even when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingAnim : MonoBehaviour {
    public string[] texts;
    public float delta = 0.5f;
    float nextTime;
    int i = 0;
    Text txt;
    void Awake()
    {
        txt = GetComponent<Text>();
        // Needs texts to have at least one entry, or this indexing throws.
        txt.text = texts[i];
        nextTime = Time.unscaledTime + delta;
    }
	void Update () 
    {
        if (nextTime < Time.unscaledTime)
        {
            // Wraps around with modulo. With three texts the index runs 0, 1, 2, 0, and so on.
            i = (i + 1) % texts.Length;
            txt.text = texts[i];
            nextTime = Time.unscaledTime + delta;
        }
	}
}
