/*
 * Calls the static init method of an Android Java class with the app key through Unity's Java
 * bridge. Any exception is caught and written to the console.
 */
using UnityEngine;

public class OneAudienceUnity : MonoBehaviour
{
    //Initializes the OneAudience SDK
    public void init(string appkey)
    {

        try
        {
            AndroidJavaClass oaUnityManagerClass = new AndroidJavaClass("com.oneaudience.unity.OneAudienceUnityManager");
            oaUnityManagerClass.CallStatic("init", appkey);
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine(e);
        }

    }

}
