/*
 * Draws one stat as a row of bar cells and manages its optional upgrade button and cost badge.
 * Awake collects the cell Images from imgParent's children and takes the filled and empty sprites
 * from the parent StatsView, so a StatsView must be above this object. SetStatView fills the first
 * amount cells and hides the upgrade button once the stat reaches fragments. SetEnoughMoneyStatus
 * and SetStatView both write the badge colour, so the call made last decides the colour.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OneStatView : MonoBehaviour
{
    public Transform imgParent;
    public Button btnUpgrade;
    public Image imgUpgradeCost;

    private UnityEngine.UI.Image[] barCells;
    private Sprite filled;
    private Sprite empty;
    /// <summary>
    /// White with alpha 105 out of 255, used for empty cells and for a badge that cannot be used.
    /// </summary>
    private readonly Color transparent = new Color32(255, 255, 255, 105);
    public bool enoughMoney;

    private const int fragments = 10;
    private Text txtUpgradeCost;

    public bool upgradeEnabled
    {
        get
        {
            if (imgUpgradeCost == null)
            {
                return false;
            }
            // The badge's own active flag stands for the whole upgrade state, and the setter turns
            // the button and badge on and off together.
            return imgUpgradeCost.gameObject.activeSelf;
        }
        set
        {
            // If either reference is missing the setter does nothing, and the getter then reports
            // false or the badge state.
            if (btnUpgrade != null && imgUpgradeCost != null)
            {
                btnUpgrade.gameObject.SetActive(value);
                imgUpgradeCost.gameObject.SetActive(value);
            }
        }
    }

    void Awake()
    {
        barCells = imgParent.Cast<Transform>().Select(t => t.GetComponent<Image>()).ToArray();
        filled = GetComponentInParent<StatsView>().filled;
        empty = GetComponentInParent<StatsView>().empty;
        if (imgUpgradeCost != null)
        {
            txtUpgradeCost = imgUpgradeCost.GetComponentInChildren<Text>();
        }
    }

    public void SetStatView(int amount)
    {
        for (int i = 0; i < barCells.Length; i++)
        {
            // Example: amount 3 on ten cells fills cells 0 to 2 and draws cells 3 to 9 empty and
            // translucent.
            barCells[i].sprite = (i >= amount) ? empty : filled;
            barCells[i].color = (i >= amount) ? transparent : Color.white;
        }
        if (upgradeEnabled)
        {
            // Only an amount of exactly 10 counts as maxed; the cell count can differ from
            // fragments.
            if (amount == fragments)
            {
                imgUpgradeCost.color = transparent;
                btnUpgrade.gameObject.SetActive(false);
            }
            else
            {
                imgUpgradeCost.color = Color.white;
                btnUpgrade.gameObject.SetActive(true);
            }
        }
    }

    public void SetUpgradeCostText(string value)
    {
        if (txtUpgradeCost != null)
        {
            txtUpgradeCost.text = value;
        }
    }

    public void SetEnoughMoneyStatus(bool isEnoughMoney)
    {
        if (imgUpgradeCost != null)
        {
            enoughMoney = isEnoughMoney;
            imgUpgradeCost.color = isEnoughMoney ? Color.white : transparent;
        }
    }
}
