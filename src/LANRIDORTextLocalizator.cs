/*
 * Keeps a serialized text key. Setting TextKey stores it and then calls Refresh, whose body has no
 * statements.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LANRIDORTextLocalizator : MonoBehaviour {

    [SerializeField]
    private string textKey;

    public string TextKey {
        get { return textKey; }
        set { textKey = value; Refresh(); }
    }

    Text text;

    void Refresh(){
        
    }
	
}
