using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Reward button: a click starts a GBNHZshowReward for this button; onShow runs when the reward is given.
/// </summary>
public class GBNHZbtnReward : MonoBehaviour
{
    public int rewardType = 1;
    public UnityEvent onShow;
    public GameObject loading;

    public void OnClick()
    {
        GBNHZshowReward show = new GameObject("GBNHZshowReward").AddComponent<GBNHZshowReward>();
        show.btn = gameObject;
        show.rewardType = rewardType;
        loading.SetActive(true);
        GetComponent<Button>().interactable = false;
    }

    public void EndLoading()
    {
        loading.SetActive(false);
        GetComponent<Button>().interactable = true;
    }
}
