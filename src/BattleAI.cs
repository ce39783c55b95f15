/*
 * Drives the enemy fighter in a battle: a coroutine state machine chooses whether to attack, block
 * or change stance, using percentage chances from a randomly chosen AiSetup. Update, LateUpdate
 * and Animator event callbacks report when animation states are reached. The coroutine only acts
 * while readyForAction is true and isHit is false. Attacks, blocks, hits and stance changes clear
 * that flag, and it comes back from the Idle state, a finished stance switch or a reached block
 * pose. BattleManager passes player actions in through PlayerAttacks, PlayerChangesStance and
 * playerIsIdle, and gets hit and block-break results from here.
 */
using UnityEngine;
using System.Collections;

public class BattleAI : MonoBehaviour
{
    /// <summary>
    /// Lazily cached scene lookup; FindObjectOfType returns null when no BattleAI exists, so the
    /// search repeats on each access until one does.
    /// </summary>
    static BattleAI _instance = null;
    public static BattleAI Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<BattleAI>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Next step of AiAlgorithm. Start decides from the stance comparison, Defence holds a block
    /// and polls every frame, the Instant states act after a one-frame wait, and Attack follows a
    /// finished attack or a hit.
    /// </summary>
    public enum AiProcess
    {
        Start,
        Defence,
        InstantDefence,
        InstantAttack,
        Attack
    }

    #region Debug

    /// <summary>
    /// Seconds the AI keeps blocking in Defence with no player attack or stance change before it
    /// releases the block.
    /// </summary>
    private readonly float maxLeisureTime = 1.0f;

    #endregion

    #region Components

    Animator anim;

    [HideInInspector]
    public bool mustEnableControlsWhenPlayerIsIdle = false;
    [HideInInspector]
    public bool mustEnableControlsWhenBothAreIdle = false;

    /// <summary>
    /// Stance queued by RequestStance; Update retries it each frame and resets it to None once
    /// StanceAnimationUtility accepts the switch.
    /// </summary>
    StanceType stanceRequested = StanceType.None;
    StanceType _currentStance = StanceType.Normal;
    public StanceType currentStance
    {
        get { return _currentStance; }
        // Every assignment also refreshes the enemy stance shown in the GUI; the backing field is
        // written only here.
        set
        {
            _currentStance = value;
            BattleManager.Instance.enemyGui.ShowStance(value);
        }
    }
    AnimatorStateInfo currentState;

    /// <summary>
    /// Set by GetHit. waitOneFrame makes the next Update skip and then arm mustSetAnimatorSpeed,
    /// and waitOneFrameLate makes the next LateUpdate skip, so the hit playback speed lands in a
    /// later LateUpdate, after the Hit state has started.
    /// </summary>
    bool waitOneFrame = false;
    bool waitOneFrameLate = false;
    /// <summary>
    /// Makes LateUpdate clear BLK in the same frame it was set, so the Animator sees BLK as a
    /// one-frame pulse.
    /// </summary>
    bool beginBlock = false;

    [HideInInspector]
    public bool playerIsIdle = true;

    /// <summary>
    /// Set through BattleManager calls and cleared only when AiAlgorithm enters its switch, so a
    /// notification that arrives during a wait is still seen after it.
    /// </summary>
    bool playerAttackNotification = false;
    bool playerStanceNotification = false;

    /// <summary>
    /// Seconds spent in Defence; reset each time a block is started.
    /// </summary>
    float defenceTimer = 0.0f;

    bool mustSetAnimatorSpeed = false;

    #endregion

    public BattleEffects effects;

    AiSetup setup;

    public AiProcess currentAiProcess = AiProcess.Start;

    [HideInInspector]
    public bool readyForAction = false;
    [HideInInspector]
    public bool isHit = false;
    [HideInInspector]
    public bool isHeavyAttack = false;
    bool isAlive = true;

    #region Stance switcher

    Coroutine stanceRoutine;

    #endregion

    #region Block

    [HideInInspector]
    public bool blockActive = false;

    #endregion

    /// <summary>
    /// Runs on every enable, so each activation picks a new random AiSetup and revives the fighter;
    /// the Animator is fetched only once.
    /// </summary>
    void OnEnable()
    {
        if(anim == null)
        {
            anim = GetComponent<Animator>();
        }

        effects = GetComponent<BattleEffects>();

        blockActive = false;

        setup = AiSetupSelector.Instance.GetRandom();

        isAlive = true;
    }

    public Animator GetAnimator()
    {
        return anim;
    }

    /// <summary>
    /// Needs setup from OnEnable. Each call starts another AiAlgorithm coroutine.
    /// </summary>
    public void StartAlgorithm()
    {
        currentAiProcess = AiProcess.Start;

        readyForAction = true;

        anim.speed = 1;

        StartCoroutine(AiAlgorithm());
    }

    /// <summary>
    /// Snaps to the Normal stance; without an intro Emotion on AFMoveOverride the intro is reported
    /// finished to BattleManager straight away.
    /// </summary>
    public void PlayEmotion()
    {
        anim.speed = 1;

        currentStance = StanceType.Normal;
        StanceAnimationUtility.Instance.InstantSwitch(anim, currentStance);

        if(GetComponent<AFMoveOverride>().hasIntroEmotion)
        {
            anim.Play("Emotion");
        }
        else
        {
            OnAnimReadyToFight();
        }
    }

    public void RestartAnimator()
    {
        currentStance = StanceType.Normal;
        StanceAnimationUtility.Instance.InstantSwitch(anim, currentStance);
    }

    void Update()
    {
        if(waitOneFrame)
        {
            waitOneFrame = false;
            mustSetAnimatorSpeed = true;
            return;
        }

        currentState = anim.GetCurrentAnimatorStateInfo(0);

        // Idle is where control comes back. After a block release, REWIND is pending. After a hit,
        // a broken block or an attack, both fighters must be idle before speed and readyForAction
        // are restored.
        if (currentState.IsName("Idle"))
        {
            if(isHit)
            {
                isHit = false;
            }

            BattleManager.Instance.NotifyEnemyIdle();

            if(anim.GetBool("REWIND"))
            {
                anim.SetBool("REWIND", false);
                readyForAction = true;
            }
            else if(mustEnableControlsWhenBothAreIdle && playerIsIdle)
            {
                anim.speed = 1;
                mustEnableControlsWhenBothAreIdle = false;
                readyForAction = true;
                
                effects.DisableAllSuperAttackEffects();
            }
        }

        // After a successful switch, StanceIsChanging restores readyForAction only once
        // secToChangeStance has passed. GetHit stops that routine, so a hit during a switch leaves
        // readiness to the Idle path.
        if(StanceAnimationUtility.Instance.SwitchToStance(anim, stanceRequested))
        {
            stanceRoutine = StartCoroutine(StanceIsChanging());
            currentStance = stanceRequested;
            stanceRequested = StanceType.None;
        }
    }

    void LateUpdate()
    {
        if(waitOneFrameLate)
        {
            waitOneFrameLate = false;
            return;
        }

        // Applies the hit playback speed chosen by BattleManager; the waitOneFrame fields explain
        // why it arrives a frame late.
        if(mustSetAnimatorSpeed)
        {
            mustSetAnimatorSpeed = false;
            anim.speed = BattleManager.Instance.AnimSpeedForAiHit();
        }

        if(beginBlock)
        {
            beginBlock = false;
            anim.SetBool("BLK", false);
        }
    }

    /// <summary>
    /// Starts a block; blockActive and readiness follow only when the animation calls OnAnimBlock.
    /// </summary>
    public void AiButtonPressBlock()
    {
        beginBlock = true;
        anim.SetBool("BLK", true);
    }

    /// <summary>
    /// REWIND with speed back to 1 lets the held block pose leave; Update clears REWIND and
    /// restores readyForAction on reaching Idle.
    /// </summary>
    public void AiButtonReleaseBlock()
    {
        blockActive = false;
        anim.SetBool("REWIND", true);
        anim.speed = 1;
    }

    /// <summary>
    /// Called when the AI's block is broken: control stays off until both fighters are back in
    /// Idle.
    /// </summary>
    public void AiBreakBlock()
    {
        anim.speed = 1;
        blockActive = false;

        playerIsIdle = false;

        readyForAction = false;
        mustEnableControlsWhenBothAreIdle = true;
    }

    /// <summary>
    /// Stamina is spent when the attack starts, not when it lands; AttackProcedure checks
    /// IsEnoughStaminaForAttackAI first.
    /// </summary>
    public void AiButtonPressAtkStandart()
    {
        isHeavyAttack = false;

        ResourcesManager.Instance.UseStaminaForAttackAI(currentStance, isHeavyAttack);

        playerIsIdle = false;

        anim.SetBool("ATK", true);
    }

    /// <summary>
    /// A heavy attack also lights the super-attack effects of the current stance, which stay on
    /// until Update disables them once both fighters are idle.
    /// </summary>
    public void AiButtonPressAtkHeavy()
    {
        isHeavyAttack = true;

        ResourcesManager.Instance.UseStaminaForAttackAI(currentStance, isHeavyAttack);

        playerIsIdle = false;

        effects.ShowTrail(currentStance);

        anim.SetBool("ATK", true);
        anim.SetTrigger("Heavy");
    }

    public void OnAnimReadyToFight()
    {
        BattleManager.Instance.FinishIntroEnemy();
    }

    /// <summary>
    /// Animation event at the block pose. Setting speed to 0 freezes the pose, and readyForAction
    /// lets AiAlgorithm start polling in Defence. Ignored once a hit has started.
    /// </summary>
    public void OnAnimBlock()
    {
        if(isHit)
        {
            return;
        }

        blockActive = true;
        readyForAction = true;

        anim.speed = 0;
    }

    /// <summary>
    /// Animation event at impact. The player's block only counts in the same stance, and then it is
    /// broken instead of the player being hit. When the player does not survive, this path does not
    /// set mustEnableControlsWhenBothAreIdle.
    /// </summary>
    public void OnAnimAtk()
    {
        if(isHit)
        {
            return;
        }

        anim.SetBool("ATK", false);

        SoundManager.Instance.PlaySound((isHeavyAttack ? SoundManager.Instance.enemySound.SuperAttack() : SoundManager.Instance.enemySound.NormalAttack()), SoundManager.Instance.enemyVolume);

        bool survived;

        if (BattleManager.Instance.AreWeInTheSameStance() && BattleManager.Instance.IsPlayerBlocking())
        {
            BattleManager.Instance.PlayerBreakBlock(isHeavyAttack, out survived);

            playerIsIdle = false;
            mustEnableControlsWhenBothAreIdle = true;
        }
        else
        {
            BattleManager.Instance.PlayerGetHit(isHeavyAttack, out survived);

            if (survived)
            {
                mustEnableControlsWhenBothAreIdle = true;
            }
        }
    }

    /// <summary>
    /// Cancels pending inputs and any stance switch and sets the next step to Attack, so after both
    /// fighters are idle the AI makes its post-attack decision. waitOneFrame is set only while
    /// alive, so no hit speed is applied after Die.
    /// </summary>
    public void GetHit()
    {
        anim.Play("Hit");
        anim.speed = 1;

        isHit = true;

        if(stanceRoutine != null)
        {
            StopCoroutine(stanceRoutine);
            stanceRoutine = null;
        }

        anim.SetBool("ATK", false);
        anim.SetBool("BLK", false);
        anim.SetBool("REWIND", false);

        waitOneFrame = isAlive;

        waitOneFrameLate = true;

        blockActive = false;

        currentAiProcess = AiProcess.Attack;

        readyForAction = false;
        mustEnableControlsWhenBothAreIdle = true;
    }

    /// <summary>
    /// AiAlgorithm's loop checks isAlive at its end, so it stops after the current iteration; isHit
    /// keeps it waiting until then.
    /// </summary>
    public void Die()
    {
        isAlive = false;

        isHit = true;

        anim.Play("Death");
        anim.speed = 1;

        waitOneFrameLate = true;

        BattleManager.Instance.ButtonsChangesWhenHit();

        mustEnableControlsWhenBothAreIdle = true;

        SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Death(), SoundManager.Instance.enemyVolume);
    }

    /// <summary>
    /// Stops every coroutine, including AiAlgorithm and any stance switch, and either freezes or
    /// resumes the Animator.
    /// </summary>
    public void Break(bool stopAnim = false)
    {
        anim.speed = (stopAnim ? 0 : 1);

        StopAllCoroutines();
    }

    public void OnAnimDeath()
    {
    }

    public void PlayerAttacks()
    {
        playerAttackNotification = true;
    }

    public void PlayerChangesStance()
    {
        playerStanceNotification = true;
    }

    /// <summary>
    /// Chances are percentages compared with an integer roll from 0 to 99: with toHeavyAttack 30,
    /// the rolls 0 to 29 pick a heavy attack, about 30 percent, if stamina allows. Otherwise it
    /// tries a standard attack, and returns false without acting if neither is affordable.
    /// </summary>
    bool AttackProcedure()
    {
        if (setup.toHeavyAttack > UnityEngine.Random.Range(0, 100) && ResourcesManager.Instance.IsEnoughStaminaForAttackAI(currentStance, true))
        {
            AiButtonPressAtkHeavy();
        }
        else if (ResourcesManager.Instance.IsEnoughStaminaForAttackAI(currentStance, false))
        {
            AiButtonPressAtkStandart();
        }
        else
        {
            return false;
        }

        readyForAction = false;
        currentAiProcess = AiProcess.Attack;

        return true;
    }

    /// <summary>
    /// Runs one decision per iteration until death. Each step ends by clearing readyForAction
    /// unless it continues straight into another step.
    /// </summary>
    IEnumerator AiAlgorithm()
    {
        do
        {
            if(!readyForAction || isHit)
            {
                // A player stance change interrupts the wait and forces the next step, but not
                // while control waits for both fighters to be idle (after a hit or a broken block).
                yield return new WaitUntil(() => (readyForAction && !isHit) || playerStanceNotification);

                if (playerStanceNotification && !mustEnableControlsWhenBothAreIdle)
                {
                    readyForAction = true;
                }
            }
            else if(currentAiProcess == AiProcess.Defence)
            {
                // Polled every frame: a player stance change drops the block and re-decides, a
                // player attack keeps the block and queues a counter in Attack, and otherwise the
                // block is held for up to maxLeisureTime.
                if(playerStanceNotification)
                {
                    AiButtonReleaseBlock();
                    currentAiProcess = AiProcess.Start;
                }
                else if(playerAttackNotification)
                {
                    currentAiProcess = AiProcess.Attack;
                }
                else
                {
                    defenceTimer += Time.deltaTime;

                    if(defenceTimer > maxLeisureTime)
                    {
                        AiButtonReleaseBlock();
                        currentAiProcess = AiProcess.Start;
                    }
                    else
                    {
                        yield return new WaitForEndOfFrame();
                        // continue skips clearing readyForAction, so the next frame polls again.
                        continue;
                    }
                }

                readyForAction = false;
            }
            else
            {
                playerAttackNotification = false;
                playerStanceNotification = false;

                switch (currentAiProcess)
                {
                    case AiProcess.Start:
                        yield return new WaitForSeconds(0.5f);

                        // In the same stance the AI either attacks or blocks; blocking keeps
                        // readyForAction true so Defence starts polling on the next iteration.
                        if(BattleManager.Instance.AreWeInTheSameStance())
                        {
                            if(setup.toAttackAfterRepeatStance > UnityEngine.Random.Range(0, 100))
                            {
                                if(!AttackProcedure())                                
                                {
                                    // No stamina for an attack: block on the next iteration
                                    // instead.
                                    currentAiProcess = AiProcess.InstantDefence;
                                    readyForAction = true;
                                    continue;
                                }
                            }
                            else
                            {
                                AiButtonPressBlock();

                                currentAiProcess = AiProcess.Defence;
                                readyForAction = true;

                                defenceTimer = 0.0f;

                                continue;
                            }
                        }
                        else
                        {
                            // In a different stance it may copy the player's stance, and Start
                            // runs again once that switch completes.
                            if(setup.toRepeatStance > UnityEngine.Random.Range(0, 100))
                            {
                                RequestStance(BattleManager.Instance.PlayerStance());
                            }
                            else
                            {
                                // Range(0, 2) returns 0 or 1, so this is a 50 percent chance to
                                // move to FreeStance and attack right after the switch.
                                if (1 > UnityEngine.Random.Range(0, 2))
                                {
                                    RequestStance(BattleManager.Instance.FreeStance());
                                    currentAiProcess = AiProcess.InstantAttack;
                                }
                                else
                                {
                                    if (!AttackProcedure())
                                    {
                                        currentAiProcess = AiProcess.InstantDefence;
                                        readyForAction = true;
                                        continue;
                                    }
                                }
                            }
                        }

                        // Waits for a stance switch, an attack animation or Idle to restore
                        // readiness.
                        readyForAction = false;
                        break;
                    case AiProcess.InstantDefence:
                        // Readiness comes back from OnAnimBlock once the block pose is reached.
                        yield return new WaitForEndOfFrame();

                        AiButtonPressBlock();

                        currentAiProcess = AiProcess.Defence;

                        defenceTimer = 0.0f;

                        readyForAction = false;
                        break;
                    case AiProcess.InstantAttack:
                        yield return new WaitForEndOfFrame();

                        // With no stamina it returns to Start at once instead of waiting.
                        if (!AttackProcedure())
                        {
                            currentAiProcess = AiProcess.Start;
                            readyForAction = true;
                        }
                        else
                        {
                            readyForAction = false;
                        }

                        break;
                    case AiProcess.Attack:
                        yield return new WaitForSeconds(0.5f);

                        // readyForAction is true here. Without a stance switch it stays true, so
                        // Start or InstantAttack runs on the next iteration.
                        if(setup.toStanceResponseAfterAttack > UnityEngine.Random.Range(0, 100))
                        {
                            currentAiProcess = AiProcess.Start;
                        }
                        else
                        {
                            if(setup.toChangeStanceBeforeAttack > UnityEngine.Random.Range(0, 100))
                            {
                                RequestStance(BattleManager.Instance.NotAiStance());
                                readyForAction = false;
                            }

                            currentAiProcess = AiProcess.InstantAttack;
                        }
                        break;
                }
            }
        }
        while (isAlive);
    }

    /// <summary>
    /// Sums frame times until secToChangeStance has passed; at 60 fps a value of 0.25 takes about
    /// 15 frames.
    /// </summary>
    IEnumerator StanceIsChanging()
    {
        float timer = 0;

        do
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
        }
        while(timer < StanceAnimationUtility.Instance.secToChangeStance);

        readyForAction = true;
        stanceRoutine = null;
    }

    /// <summary>
    /// Only queues the stance; Update performs the switch.
    /// </summary>
    public void RequestStance(StanceType targetStance)
    {
        stanceRequested = targetStance;
    }

    /// <summary>
    /// Stops AiAlgorithm, so a re-enabled fighter needs StartAlgorithm again.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
}
