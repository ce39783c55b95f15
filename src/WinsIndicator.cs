/*
 * Switches its Image between the win and no-win sprites, fetching the Image lazily if OnEnable has
 * not run.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinsIndicator : MonoBehaviour 
{
	public Sprite noWin;
	public Sprite win;

	Image image;
	void  OnEnable (){
		image = GetComponent<Image> ();
	}

	public void SetDefault ()
	{
		if (image == null)
			image = GetComponent<Image> ();

		image.sprite = noWin;
	}

	public void SetWin ()
	{
		if (image == null)
			image = GetComponent<Image> ();

		image.sprite = win;
	}

	public bool IsWin ()
	{
		if (image == null)
			image = GetComponent<Image> ();

		// The win state is read back from the current sprite.
		return image.sprite == win;
	}
}
