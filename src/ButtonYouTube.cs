/*
 * Opens one fixed YouTube channel URL with a subscription-confirmation query when its button
 * handler is called.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour {
    public void OpenUrlYouTube()
    {
        Application.OpenURL("https://www.youtube.com/channel/YOUR_CHANNEL_ID?sub_confirmation=1");
    }
}
