/*
 * Pulses the alpha of an Image from 0 up to 1 and back to 0 over totalTime seconds, keeping
 * whatever RGB the image had when it was enabled. Update uses scaled time, and at the end of a
 * pulse it either restarts when loop is set or deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingIndicator : MonoBehaviour {

    private Image targetImage;
    private float rgbR;
    private float rgbG;
    private float rgbB;
    private float alpha;
    private float timer;
    private float halfTime;
    public float totalTime;
    public bool loop;

    void OnEnable()
    {
        if (targetImage == null)
        {
            targetImage = GetComponent<Image>();
        }
        // The RGB is read again on every enable, so a colour changed in the editor or by code
        // between pulses is kept.
        rgbR = targetImage.color.r;
        rgbG = targetImage.color.g;
        rgbB = targetImage.color.b;
        alpha = 0f;
        timer = 0f;
        halfTime = totalTime / 2f;
        targetImage.color = new Color(rgbR, rgbG, rgbB, alpha);
    }
	
	void Update () {
        timer += Time.deltaTime;
        if (timer < halfTime)
        {
            alpha = Mathf.Lerp(0, 1, timer / halfTime);
            targetImage.color = new Color(rgbR, rgbG, rgbB, alpha);
        }
        else if (timer < totalTime)
        {
            // Example: totalTime 2, halfTime 1, timer 1.5 gives alpha 0.5.
            alpha = Mathf.Lerp(1, 0, (timer - halfTime) / halfTime);
            targetImage.color = new Color(rgbR, rgbG, rgbB, alpha);
        }
        else if (loop)
        {
            // The frame that resets the timer does not redraw, so the next pulse starts drawing
            // one frame later.
            timer = 0f;
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
