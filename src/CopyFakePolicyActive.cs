/*
 * Sets this object's active state to GBNHZinit.IsPrivacyPolicyEnabled, at start and in every
 * Update that runs.
 */
using UnityEngine;

public class CopyFakePolicyActive : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(GBNHZinit.IsPrivacyPolicyEnabled());
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.SetActive(GBNHZinit.IsPrivacyPolicyEnabled());
    }
}
