/*
 * Moves one Animator's StanceX parameter from startBlend to endBlend over the time set in
 * StanceAnimationUtility, then removes itself. It is created and filled by
 * StanceAnimationUtility.SwitchToStance. When it finishes, or when its fighter is gone, it
 * deregisters and destroys its own GameObject.
 */
using UnityEngine;

public class StanceAgent : MonoBehaviour
{
    public Animator fighter;
    public float startBlend;
    public float endBlend;
    private float progress;
    private float total;

    private void Start()
    {
        progress = 0;
        total = StanceAnimationUtility.Instance.secToChangeStance;
    }

    private void Update()
    {
        progress += Time.deltaTime;
        // Unity's null check is also true for a destroyed Animator, so an agent whose fighter died
        // still deregisters.
        if (fighter == null)
        {
            StanceAnimationUtility.Instance.AgentDead(this);
            Destroy(gameObject);
            return;
        }
        if (progress >= total)
        {
            // The exact end value is written because the last frame's progress can go past total.
            fighter.SetFloat("StanceX", endBlend);
            StanceAnimationUtility.Instance.AgentDead(this);
            Destroy(gameObject);
        }
        else
        {
            // Example: total 1, startBlend 0, endBlend 2 and progress 0.25 give StanceX 0.5.
            fighter.SetFloat("StanceX", Mathf.Lerp(startBlend, endBlend, progress / total));
        }
    }
}
