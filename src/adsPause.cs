/*
 * On enable, shows or hides two objects from GBNHZinit's YouTube and cross-promo settings.
 */
using UnityEngine;
using Adman;
public class adsPause : MonoBehaviour 
{
	public GameObject y;
	public GameObject c;
	public GameObject yold;
	public GameObject cold;
	// Use this for initialization
	void  Start (){
	}

	void  OnEnable (){
		y.SetActive(GBNHZinit.IsYoutubeEnabled());
		c.SetActive(GBNHZinit.IsCrosspromoEnabled ());
	}

	void  OnDisable (){
	}

	void  Update (){
	}
}
