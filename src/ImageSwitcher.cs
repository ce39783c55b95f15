/*
 * Swaps an Image between a default sprite and a randomly chosen other sprite. Clicks go to the
 * parent MainSwitcher, which resets every sibling to default and then calls Switch on this one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ImageSwitcher : MonoBehaviour {
    public Sprite[] sprites;
    public Sprite defaultSprite;
    private Image myImage;
    private MainSwitcher mainSwitch;

    private void Start()
    {
        if(myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        // Only the nearest MainSwitcher up the hierarchy receives clicks.
        mainSwitch = GetComponentInParent<MainSwitcher>();
    }

    public void OnClick()
    {
        mainSwitch.SwitchTo(this);
    }

    public void Switch()
    {
        // The Image is fetched here as well because MainSwitcher can call this from its OnEnable
        // before this Start runs.
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        // Random sort keys shuffle the array, and the first sprite that is not the default wins;
        // if every sprite equals the default, First throws.
        myImage.sprite = sprites.OrderBy(random => Random.Range(0f, 1f)).First(p => p != defaultSprite);
    }

    public void Default()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        myImage.sprite = defaultSprite;
    }
}
