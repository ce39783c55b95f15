/*
 * Changes a fighter's stance by setting the Animator float StanceX to one of three fixed blend
 * values. InstantSwitch writes the value at once, while SwitchToStance starts a StanceAgent child
 * that blends to it over secToChangeStance seconds. activeAgents holds at most one agent per
 * Animator, and each agent removes itself through AgentDead when it ends. activeAgents is created
 * in Start, so SwitchToStance must not run before that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StanceAnimationUtility : MonoBehaviour
{
    /// <summary>
    /// StanceType.None has no entry, so looking it up throws KeyNotFoundException; SwitchToStance
    /// rejects None first, but InstantSwitch does not check it.
    /// </summary>
    private readonly Dictionary<StanceType, float> blendForStance = new Dictionary<StanceType, float>
    {
        { StanceType.Normal, 0f },
        { StanceType.Lower, -2f },
        { StanceType.Upper, 2f },
    };

    private static StanceAnimationUtility _instance;
    public static StanceAnimationUtility Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<StanceAnimationUtility>();
            }
            return _instance;
        }
    }

    public StanceAgent agentPrefab;
    public float secToChangeStance = 1f;

    private List<StanceAgent> activeAgents;

    private void Start()
    {
        activeAgents = new List<StanceAgent>();
    }

    public void InstantSwitch(Animator fighter, StanceType target)
    {
        // An agent still running for this fighter keeps writing StanceX each frame, so it
        // overrides this value until it ends.
        fighter.SetFloat("StanceX", blendForStance[target]);
    }

    public bool SwitchToStance(Animator fighter, StanceType target)
    {
        if (target == StanceType.None)
        {
            return false;
        }
        // The search returns a Unity object, so the test is true while that fighter already has a
        // live agent.
        if (activeAgents.FirstOrDefault(p => p.fighter == fighter))
        {
            return false;
        }
        float current = fighter.GetFloat("StanceX");
        // Example: current 1.95 and Upper at 2 differ by 0.05, so no agent is made and false is
        // returned.
        if (Mathf.Abs(blendForStance[target] - current) < 0.1f)
        {
            return false;
        }
        // The agent reads secToChangeStance in its own Start, so a change to that field affects
        // only agents made afterwards.
        StanceAgent agent = Instantiate(agentPrefab, transform, false);
        agent.fighter = fighter;
        agent.startBlend = current;
        agent.endBlend = blendForStance[target];
        activeAgents.Add(agent);
        return true;
    }

    public void AgentDead(StanceAgent agent)
    {
        activeAgents.Remove(agent);
    }
}
