/*
 * Tutorial pages shown one at a time. On the last step it restores normal time, clears
 * "NeedTutorial", hides itself and tells BattleManager the tutorial ended.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour 
{
	int stage;

	public GameObject[] panels;

	void OnEnable()
	{
		// Re-enabling always restarts at the first page.
		stage = 0;
		SwitchToPanel (stage);
	}

	void SwitchToPanel (int index)
	{
		for (int i = 0; i < panels.Length; i++) 
		{
			panels[i].SetActive(i == index);
		}
	}

	public void NextStage()
	{
		stage++;
		if (stage < panels.Length) 
		{
			SwitchToPanel(stage);
		}
		else
		{
			Time.timeScale = 1.0f;
			PlayerPrefs.SetInt("NeedTutorial", 0);
			gameObject.SetActive(false);
			BattleManager.Instance.AfterTutorial();
		}
	}
}
