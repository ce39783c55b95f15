/*
 * Shows the result of the finished battle each time the screen is enabled, using MainManager's
 * playerWonBattle flag. That flag sets the heading and shows exactly one of the win and lose
 * objects; the reward text comes from EndBattleMoney. The two buttons pass a GameProcess value to
 * MainManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenEndBattle : MonoBehaviour {
    public Text winOrLose;
    public Text rewardText;
    public GameObject win;
    public GameObject lose;

    void OnEnable()
    {
        winOrLose.text = MainManager.Instance.playerWonBattle ? "YOU WIN!" : "YOU LOSE!";
        if (MainManager.Instance.playerWonBattle)
        {
            win.SetActive(true);
            lose.SetActive(false);
        }
        else
        {
            win.SetActive(false);
            lose.SetActive(true);
        }       
        // EndBattleMoney is called on every enable, so its result should not change when the
        // screen is shown again.
        rewardText.text = MainManager.Instance.EndBattleMoney().ToString();
    }

    public void Replay()
    {
        MainManager.Instance.GoToProcess(MainManager.GameProcess.Replay);
    }

    public void ToMenu()
    {
        MainManager.Instance.GoToProcess(MainManager.GameProcess.GameToMenu);
    }
}
