/*
 * Plays a screen blink: a black Image fades in, holds a midpoint action, then fades out. Each
 * enable resets the timer and alpha and hides objLoading. Update counts unscaled time, so the
 * blink still advances when Time.timeScale is zero. When the first half ends the image is fully
 * black, objLoading appears and functionToCall is invoked once. The second half hides objLoading,
 * fades the image back to clear and deactivates the object. A totalBlinkTime under 0.001 skips the
 * animation: the event fires at once and the object hides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BlinkerScript : MonoBehaviour
{

    public float totalBlinkTime;
    /// <summary>
    /// Optional object that is visible only while the screen is fully black; a null reference is
    /// skipped everywhere.
    /// </summary>
    public GameObject objLoading;
    public UnityEvent functionToCall;

    private Image darkImage;
    private float timer;
    private float halfBlinkTime;

    private void OnEnable()
    {
        if (darkImage == null)
        {
            darkImage = GetComponent<Image>();
        }
        timer = 0;
        darkImage.color = new Color(0f, 0f, 0f, 0f);
        // Computed on each enable, so a totalBlinkTime changed while the object was hidden takes
        // effect on the next blink.
        halfBlinkTime = totalBlinkTime / 2f;
        if (objLoading != null)
        {
            objLoading.SetActive(false);
        }
    }

    void Start()
    {
        if (totalBlinkTime < 0.001f)
        {
            if (functionToCall != null)
            {
                functionToCall.Invoke();
            }
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Update must not divide by a near-zero halfBlinkTime; on a later enable, when Start does not
        // run again, the call and hiding happen here.
        if (totalBlinkTime < 0.001f)
        {
            Start();
            return;
        }
        if (timer < halfBlinkTime)
        {
            timer += Time.unscaledDeltaTime;
            if (timer >= halfBlinkTime)
            {
                // The clamp moves control to the else branch on the next frame, so functionToCall
                // fires once per blink.
                timer = halfBlinkTime;
                if (objLoading != null)
                {
                    objLoading.SetActive(true);
                }
                darkImage.color = new Color(0f, 0f, 0f, 1f);
                if (functionToCall != null)
                {
                    functionToCall.Invoke();
                }
            }
            else
            {
                darkImage.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, timer / halfBlinkTime));
            }
        }
        else
        {
            if (objLoading != null)
            {
                objLoading.SetActive(false);
            }
            timer += Time.unscaledDeltaTime;
            if (timer > totalBlinkTime)
            {
                timer = totalBlinkTime;
                gameObject.SetActive(false);
            }
            else
            {
                // Example: totalBlinkTime 1 gives halfBlinkTime 0.5, and timer 0.75 gives Lerp(1,
                // 0, 0.5), so alpha is 0.5.
                darkImage.color = new Color(0f, 0f, 0f, Mathf.Lerp(1f, 0f, (timer - halfBlinkTime) / halfBlinkTime));
            }
        }
    }
}
