/*
 * Registers with GBNHZinit for a load callback and destroys its own object on the next Update
 * after any callback arrives, whether ok is true or false.
 */
using UnityEngine;

public class CanvasLoading : MonoBehaviour
{
    float timer = 0;
    bool loadFlag;

    void Start()
    {
        GBNHZinit.AddOnLoadListener(OnLoad);
    }

    private void OnDestroy()
    {
        GBNHZinit.RemoveOnLoadListener(OnLoad);
    }

    void OnLoad(bool ok)
    {
        loadFlag = true;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (loadFlag)
        {
            Destroy(gameObject);
        }
    }
}
