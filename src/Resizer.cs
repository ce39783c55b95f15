/*
 * Stretches button x positions to fit the current screen shape. Awake records each button's
 * starting position once, then ResizeGUI scales x by the screen aspect divided by the w:h design
 * aspect.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {
	public float w=4.0f;
	public float h=3.0f;
	private float k=1;
	float cw;
	float ch;
	float ck;
	public GameObject[] btn;
	private Vector3[] vbtn;

	public void ResizeGUI(){
		k = w/h;
		cw = Screen.width;
		ch = Screen.height;
		ck = cw / ch;
		for (int i=0; i<btn.Length; i++) {
			// Always works from the stored originals, so repeated calls never compound. For
			// example, with a 4:3 design on a 1920×1080 screen, x = 3 becomes 3 × 1.778 / 1.333 =
			// 4, while y and z stay the same.
			btn[i].transform.position=new Vector3 (vbtn[i].x * ck/k, vbtn[i].y, vbtn[i].z);
		}
	}
	public void Awake(){
		vbtn = new Vector3[btn.Length];
		for (int i=0; i<btn.Length; i++) {
			vbtn[i] = btn[i].transform.position;
		}
		ResizeGUI ();
	}
	public void Update () {
		// Pressing U reapplies the scaling, for example after the window size changes.
		if (Input.GetKeyDown(KeyCode.U)) {
			ResizeGUI ();
		}
	}
}
