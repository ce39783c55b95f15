/*
 * Drives the player fighter's animator from button presses and from the OnAnim callbacks, and
 * reports outcomes to BattleManager. Presses set the animator bools ATK, BLK and REWIND.
 * OnAnimBlock freezes the block pose, and OnAnimAtk resolves the swing as a hit or a block break.
 * Update watches the Idle state to unlock the buttons once an exchange ends, and applies stance
 * requests through StanceAnimationUtility. The one-frame wait flags delay the animator speed
 * change that follows a hit.
 */
using UnityEngine;

public class BattleP1 : MonoBehaviour
{
	private static BattleP1 _instance;

	private Animator anim;
	/// <summary>
	/// Set by RequestStance and committed in Update once StanceAnimationUtility accepts the switch,
	/// then reset to None.
	/// </summary>
	private StanceType stanceRequested;
	private AnimatorStateInfo currentState;
	/// <summary>
	/// Marks that BLK was set this frame; LateUpdate clears BLK, so it acts as a one-frame pulse.
	/// </summary>
	private bool beginBlock;

	/// <summary>
	/// Set after an exchange; Update unlocks the buttons once this fighter is Idle and enemyIsIdle
	/// is true.
	/// </summary>
	public bool mustEnableButtonsWhenBothAreIdle;
	private bool mustSetAnimatorSpeed;
	/// <summary>
	/// waitOneFrame skips one Update and then requests the speed change; waitOneFrameLate skips one
	/// LateUpdate, so the speed is set a frame after the hit.
	/// </summary>
	private bool waitOneFrame;
	private bool waitOneFrameLate;
	public bool enemyIsIdle;

	public BattleEffects effects;

	public StanceType currentStance;

	/// <summary>
	/// True only after OnAnimBlock has frozen the block pose; BattleManager reads it to decide
	/// between an immediate and a deferred release.
	/// </summary>
	public bool blockActive;
	public bool isHit;
	public bool isBreakBlock;
	public bool isHeavyAttack;

	public static BattleP1 Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BattleP1>();
			}

			return _instance;
		}
	}

	private void OnEnable()
	{
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}

		// Resets the speed in case the block pose had frozen the animator at 0.
		anim.speed = 1f;

		effects = GetComponent<BattleEffects>();

		blockActive = false;
		mustSetAnimatorSpeed = false;

		BattleManager.Instance.AdjustCameraForStance(StanceType.Normal);
	}

	public Animator GetAnimator()
	{
		return anim;
	}

	public void PlayEmotion()
	{
		anim.speed = 1f;
		currentStance = StanceType.Normal;
		StanceAnimationUtility.Instance.InstantSwitch(anim, currentStance);

		// Needs an AFMoveOverride component; without an intro emotion the player reports the intro
		// finished right away.
		if (GetComponent<AFMoveOverride>().hasIntroEmotion)
			anim.Play("Emotion");
		else
			OnAnimReadyToFight();
	}

	public void RestartAnimator()
	{
		currentStance = StanceType.Normal;
		StanceAnimationUtility.Instance.InstantSwitch(anim, currentStance);
	}

	void Update()
	{
		if ( waitOneFrame ) {
			waitOneFrame = false;
			mustSetAnimatorSpeed = true;
			return;
		}

		currentState = anim.GetCurrentAnimatorStateInfo(0);
		if (currentState.IsName("Idle"))
		{
			if (isHit)
				isHit = false;

			BattleManager.Instance.NotifyPlayerIdle();
			// REWIND still being set on Idle means a block release has played out, so the buttons
			// unlock at once.
			if (anim.GetBool("REWIND"))
			{
				anim.SetBool("REWIND", false);
				BattleManager.Instance.EnableAllButtons();
			}
			else if (mustEnableButtonsWhenBothAreIdle && enemyIsIdle) // if my anims end, check if enemy anims end too, if both ended, restart all buttons
			{
				anim.speed = 1;
				mustEnableButtonsWhenBothAreIdle = false;
				BattleManager.Instance.EnableAllButtons();
			}
		}

		// When the switch starts, the buttons lock for secToChangeStance seconds, the stance is
		// committed and the AI is told.
		if (StanceAnimationUtility.Instance.SwitchToStance(anim, stanceRequested))
		{
			BattleManager.Instance.DisableAllButtons(StanceAnimationUtility.Instance.secToChangeStance);

			currentStance = stanceRequested;
			stanceRequested = StanceType.None;
			BattleManager.Instance.NotifyPlayerStance();
		}
	}

	private void LateUpdate()
	{
		if (waitOneFrameLate) {
			waitOneFrameLate = false;
			return;
		}

		if (mustSetAnimatorSpeed)
		{
			mustSetAnimatorSpeed = false;
			anim.speed = BattleManager.Instance.AnimSpeedForPlayerHit();
		}

		if (beginBlock)
		{
			beginBlock = false;
			anim.SetBool("BLK", false); // no need for anim event bc user pressed button throughout 1 frame (usually)
		}
	}

	public void OnButtonPressBlock()
	{
		beginBlock = true;
		anim.SetBool("BLK", true);
	}

	public void OnButtonReleaseBlock()
	{
		blockActive = false;
		// The animator plays back out of the block with REWIND, and Update unlocks the buttons on
		// reaching Idle.
		anim.SetBool("REWIND", true);
		anim.speed = 1f; // If it was blocking before, Block Hit and user player released the button, this will cut the Block Hit and rewind earlier, leaving case HIT with speed 0
	}

	public void OnBreakBlock()
	{
		anim.speed = 1;
		// isBreakBlock is set before ButtonsChangesWhenHit and blockActive is cleared after it, so
		// a release that PlayerBlockUp handles during that call takes its isBreakBlock branch
		// instead of rewinding.
		isBreakBlock = true;
		BattleManager.Instance.ButtonsChangesWhenHit();

		blockActive = false;
		enemyIsIdle = false;
		mustEnableButtonsWhenBothAreIdle = true;
	}

	public void OnButtonPressAtkStandart()
	{
		isHeavyAttack = false;
		// Stamina is spent before the animation starts; ATK is cleared again in OnAnimAtk.
		ResourcesManager.Instance.UseStaminaForAttackP1(currentStance, isHeavyAttack);
		BattleManager.Instance.NotifyPlayerAttack();
		anim.SetBool("ATK", true);
	}

	public void OnButtonPressAtkHeavy()
	{
		isHeavyAttack = true;
		ResourcesManager.Instance.UseStaminaForAttackP1(currentStance, isHeavyAttack);
		BattleManager.Instance.NotifyPlayerAttack();

		effects.ShowTrail(currentStance);

		anim.SetBool("ATK", true);
		anim.SetTrigger("Heavy");
	}

	public void OnAnimReadyToFight()
	{
		BattleManager.Instance.FinishIntroPlayer();
	}

	public void OnAnimBlock()
	{
		// Ignored once the fighter has been hit, so a block cannot settle over a hit reaction.
		if (isHit)
		{
			return;
		}

		blockActive = true;
		// Speed 0 holds the block pose until OnButtonReleaseBlock or a hit sets the speed back to
		// 1.
		anim.speed = 0;
	}

	public void OnAnimAtk()
	{
		if (isHit)
		{
			return;
		}

		anim.SetBool("ATK", false);
		SoundManager.Instance.PlaySound(isHeavyAttack ? SoundManager.Instance.playerSound.SuperAttack() : SoundManager.Instance.playerSound.NormalAttack(), 1f);

		bool survived;

		// Same stance and an active enemy block means a block break. Otherwise the swing is a hit,
		// and the buttons wait for Idle only if the enemy survives; after a killing blow they stay
		// locked.
		if (BattleManager.Instance.AreWeInTheSameStance() && BattleManager.Instance.IsEnemyBlocking())
		{
			BattleManager.Instance.EnemyBreakBlock(isHeavyAttack, out survived);
			enemyIsIdle = false;
			mustEnableButtonsWhenBothAreIdle = true; // wait for Idle state for show it's anim ended, then, enable buttons
		}
		else
		{
			BattleManager.Instance.EnemyGetHit(isHeavyAttack, out survived);
			if (survived) {
				mustEnableButtonsWhenBothAreIdle = true;
			}
		}
	}

	public void GetHit()
	{
		// Clearing ATK, BLK and REWIND keeps a queued attack, block or rewind from resuming after
		// the hit animation.
		anim.Play("Hit");
		anim.speed = 1f;
		isHit = true;
		anim.SetBool("ATK", false);
		anim.SetBool("BLK", false);
		anim.SetBool("REWIND", false);

		BattleManager.Instance.ButtonsChangesWhenHit();

		mustEnableButtonsWhenBothAreIdle = true;

		blockActive = false;
		waitOneFrame = true;
		waitOneFrameLate = true;
	}

	public void Die()
	{
		BattleManager.Instance.AdjustCameraForStance(StanceType.Normal);
		anim.Play("Death");
		anim.speed = 1f;
		// Setting isHit keeps later OnAnimBlock and OnAnimAtk calls from acting on a dead fighter.
		isHit = true;

		waitOneFrameLate = true;

		BattleManager.Instance.ButtonsChangesWhenHit();
		mustEnableButtonsWhenBothAreIdle = true;

		SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Death(), 1f);
	}

	public void Break(bool stopAnim = false)
	{
		// true freezes the animator at speed 0; false keeps it playing at 1.
		anim.speed = stopAnim ? 0 : 1;
	}

	public void RequestStance(StanceType targetStance)
	{
		// The camera moves right away while the animator switches later in Update; a newer request
		// overwrites one that has not been applied yet.
		BattleManager.Instance.AdjustCameraForStance(targetStance);

		stanceRequested = targetStance;
	}
}
