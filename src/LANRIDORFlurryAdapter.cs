/*
 * Forwards event strings to LANRIDORFlurry. The outer adapter searches the scene on each call, so
 * a found adapter's postfix is appended and the raw string is sent otherwise.
 */
using UnityEngine;

public class LANRIDORFlurryAdapter : MonoBehaviour {

	public string postfix;

	public void pSetEventStr(string str)
	{
		LANRIDORFlurry.Instance.pSetEventStr (str + postfix);
	}
}

public class LANRIDORFlurryAdapterAdapter : MonoBehaviour{

	public void pSetEventStr(string str){
		LANRIDORFlurryAdapter adapter = FindObjectOfType<LANRIDORFlurryAdapter>();
		if (adapter != null) {
			adapter.pSetEventStr(str);
		} else {
			LANRIDORFlurry.Instance.pSetEventStr(str);
		}
	}
}
