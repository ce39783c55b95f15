/*
 * Shows or hides the pause panel, freezes or restores time, and hands control to replaying or
 * returning to the menu after stopping the round.
 */
using UnityEngine;
using GURLs;

public class PauseManager : MonoBehaviour
{
	public GameObject panelPause;

	public void SetPause(bool state)
	{
		panelPause.SetActive (state);
		// A time scale of 0 halts time-scaled updates while paused.
		Time.timeScale = state ? 0 : 1;
		FindObjectOfType <ShowHide>().menu = new GameObject[] { state ? gameObject : null };

		if (state)
			GBNHZshow.Show ("pause");
	}

	public void Replay()
	{
		ResourcesManager.Instance.StopRound ();
		MainManager.Instance.GoToProcess (MainManager.GameProcess.Replay);
	}

	public void ToMenu()
	{
		ResourcesManager.Instance.StopRound ();
		MainManager.Instance.GoToProcess (MainManager.GameProcess.GameToMenu);
	}
}
