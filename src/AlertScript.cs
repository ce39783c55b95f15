/*
 * Shows a pop-up text that grows and then fades out, once per enable. Each enable resets the
 * timer, the scale and the colour. Update then scales the object from half size to full size over
 * timeToScale seconds, and after that lowers the text alpha to zero over timeToFade seconds. When
 * the fade ends the object deactivates itself, and OnDisable raises onDisable so that listeners
 * learn the alert has finished.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AlertScript : MonoBehaviour
{
    public float timeToScale;
    public float timeToFade;
    public UnityEvent onDisable;

    private Vector3 initialScale;
    private Vector3 targetScale;
    private float timer;
    private Text myText;

    void OnEnable()
    {
        timer = 0;
        // The z scale stays at 1, so only the flat x and y sizes grow; an alert shown again always
        // starts from half size.
        initialScale = new Vector3(0.5f, 0.5f, 1f);
        targetScale = new Vector3(1f, 1f, 1f);
        transform.localScale = initialScale;
        myText = GetComponent<Text>();
        // Resetting to opaque white matters because the last fade left alpha at zero.
        myText.color = Color.white;
    }

    void Update()
    {
        if (timer < timeToScale)
        {
            timer += Time.deltaTime;
            if (timer > timeToScale)
            {
                // Clamping keeps the scale from going past full size, and the else branch starts
                // its fade at zero from the next frame.
                timer = timeToScale;
            }
            transform.localScale = Vector3.Lerp(initialScale, targetScale, timer / timeToScale);
        }
        else
        {
            timer += Time.deltaTime;
            if (timer > (timeToScale + timeToFade))
            {
                timer = timeToScale + timeToFade;
                // The colour line below still runs in this same frame and leaves alpha at exactly
                // zero.
                gameObject.SetActive(false);
            }
            // Example: timeToScale 0.5, timeToFade 1 and timer 1.0 give Lerp(1, 0, 0.5), so alpha
            // is 0.5.
            myText.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, (timer - timeToScale) / timeToFade));
        }
    }

    void OnDisable()
    {
        onDisable.Invoke();
    }
}
