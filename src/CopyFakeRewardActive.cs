/*
 * On enable, deactivates this object unless a FakeRewardButton is found in the scene.
 */
using UnityEngine;

public class CopyFakeRewardActive : MonoBehaviour
{
    void OnEnable()
    {
        gameObject.SetActive(FindObjectOfType<FakeRewardButton>());
    }
}
