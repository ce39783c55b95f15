/*
 * Runs the difficulty-choice screen. On enable it asks FightersManager for the recommended enemy
 * difficulty, marks that level's view and preselects the lower of the recommendation and the saved
 * maximum. DifficultyView clicks come back through the Instance singleton into ChooseDifficulty,
 * which moves the highlight and the label. ToBattle passes the current choice to FightersManager
 * before MainManager switches screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenDifficulty : MonoBehaviour
{
    private static ScreenDifficulty _instance;
    public static ScreenDifficulty Instance
    {
        get
        {
            // Lazily looked up in the scene and cached; it stays null if no ScreenDifficulty
            // exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScreenDifficulty>();
            }
            return _instance;
        }
    }

    public Transform groupDifficulty;
    public Text enemyLevel;

    private int selectedDifficulty;
    private DifficultyView[] dvs;

    void OnEnable()
    {
        int recommended = FightersManager.Instance.GetRecommendedEnemyDifficulty();
        // Example: saved maximum 3 and recommendation 5 preselect 3, so the preselected level is
        // never locked.
        selectedDifficulty = Mathf.Min(PlayerPrefs.GetInt("MaxDifficulty", 1), recommended);
        // Filled on enable; ChooseDifficulty reads this array, so it works only after the screen
        // has been enabled once.
        dvs = groupDifficulty.GetComponentsInChildren<DifficultyView>();
        foreach (DifficultyView dv in dvs)
        {
            dv.recommended.SetActive(dv.thisDifficulty == recommended);
            dv.SetSelected(dv.thisDifficulty == selectedDifficulty);
        }
        enemyLevel.text = "LEVEL " + selectedDifficulty;
    }

    public void ChooseDifficulty(int level)
    {
        // Any level is accepted here; locking is done only by each button's interactable flag.
        selectedDifficulty = level;
        foreach (DifficultyView dv in dvs)
        {
            dv.SetSelected(dv.thisDifficulty == selectedDifficulty);
        }
        enemyLevel.text = "LEVEL " + selectedDifficulty;
    }

    public void BackToLocations()
    {
        LANRIDORFlurry.Instance.pSetEventStr("Shop");
        MainManager.Instance.GoToScreen(MainManager.Instance.screenLocations);
    }

    public void ToBattle()
    {
        FightersManager.Instance.SetEnemyDifficulty(selectedDifficulty);
        MainManager.Instance.GoToScreen(MainManager.Instance.screenBattleGUI);
    }
}
