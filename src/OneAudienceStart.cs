using UnityEngine;

public class OneAudienceStart : MonoBehaviour
{
    //Set here your App_KEY as issued in the OneAudience developer portal (your app permalink ID)
    public string appKey = "Your-App-KEY";

    void Start()
    {
        OneAudienceUnity oau = GameObject.Find("OneAudience").GetComponent<OneAudienceUnity>();
        oau.init(appKey);
    }

}
