/*
 * Drives one difficulty button. It labels the button with its level and unlocks it only up to the
 * saved maximum. A click sends the level to the ScreenDifficulty singleton, which then calls
 * SetSelected on every view.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyView : MonoBehaviour
{
    public int thisDifficulty;
    public GameObject recommended;
    public Sprite notSelected;
    public Sprite selected;
    public Text thisText;

    public void SetSelected(bool flag)
    {
        GetComponentInChildren<Button>().GetComponent<Image>().sprite = flag ? selected : notSelected;
    }

    private void OnEnable()
    {
        thisText.text = thisDifficulty.ToString();
        // With no saved value the maximum is 1, so only level 1 and lower can be pressed.
        GetComponentInChildren<Button>().interactable = PlayerPrefs.GetInt("MaxDifficulty", 1) >= thisDifficulty;
    }

    public void OnClick()
    {
        ScreenDifficulty.Instance.ChooseDifficulty(thisDifficulty);
    }
}
