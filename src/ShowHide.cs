using UnityEngine;

namespace GURLs
{
	/// <summary>
	/// Its direct children are active while any entry of menu is active.
	/// </summary>
	public class ShowHide : MonoBehaviour
	{
		public GameObject[] menu = new GameObject[0];

		void Update ()
		{
			bool show = System.Array.Exists(menu, m => m != null && m.activeInHierarchy);
			foreach (Transform child in transform)
				child.gameObject.SetActive(show);
		}
	}
}
