/*
 * Main menu. When enabled, it registers itself as the ShowHide menu and refreshes ad buttons once
 * loaded. Starting the game opens the first screen and hides two link canvases if they exist.
 */
using UnityEngine;
using GURLs;
public class ScreenMainMenu : MonoBehaviour
{
	public GameObject yold;
	public GameObject cold;

	void  OnEnable (){
		FindObjectOfType<GURLs.ShowHide> ().menu=new GameObject[]{this.gameObject};
		if (GBNHZinit.isLoaded)
			GBNHZshow.Instance.UpdateButtonsState();
	}

	public  void  StartGame (){
		MainManager.Instance.GoToScreen(MainManager.Instance.screenFirst);
		// Find returns null when the path is absent, so each deactivation is guarded.
		yold=GameObject.Find("CanvasURLs/ForYT");
		cold=GameObject.Find("CanvasURLs/ForXP");
		if(yold)yold.SetActive(false);
		if(cold)cold.SetActive(false);
	}
}
