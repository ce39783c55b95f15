/*
 * Runs a round of the duel. It synchronizes the intro, resets the HUD and locks or unlocks the
 * player's buttons. It passes attacks, blocks and block breaks between BattleP1, BattleAI and
 * ResourcesManager, and settles knock-outs, time outs and the round result. The player, the enemy
 * and CameraIntro each report when their intro ends, and whichever reports last builds the HUD and
 * shows the ready alert. RoundStart then sets roundOn, which Update needs before it drives the
 * bars and the timer. EndRound uses the result alert's onDisable to choose whether the next round
 * or the end of the battle follows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by Instance through FindObjectOfType, so the first access after a scene load
	/// searches the scene.
	/// </summary>
	private static BattleManager _instance;

	[Header("UI")]
	public GameObject allControls;
	public GameObject topPanel;
	public Text alertReady;
	public GameObject alertFight;
	public Text alertBreak;
	public Text alertRoundResult;

	public GameObject tutorialPanel;

	[Header("UI/Controls")]
	public Button btnStanceUpper;
	public Button btnStanceNormal;
	public Button btnStanceLower;
	public EnemyGUI enemyGui;

	public Button btnAttackHeavy;
	public Button btnAttackStandart;
	public Button btnBlock;

	[Header("UI/TopPanel")]
	public Text txtNameP1;
	public Text txtNameAI;
	public Text txtRoundTime;
	public WinsIndicator winsP1;
	public WinsIndicator winsAI;
	public GameObject bleedingP1;
	public GameObject bleedingAI;
	public Image healthFillP1;
	public Image healthFillAI;
	public Image staminaFillP1;
	public Image staminaFillAI;
	public GameObject staminaLowP1;

	[Header("Stage")]
	private float roundTimer;
	private bool roundOn;
	private bool isDraw;
	private bool playerWon;
	private bool isDeathAI;
	private bool isDeathPlayer;

	/// <summary>
	/// Handle to the running LockAllButtons coroutine; null when no timed lock is pending.
	/// </summary>
	private Coroutine lockerButtons;
	/// <summary>
	/// Time accumulated inside LockAllButtons; it is reset to 0 when the lock completes and in
	/// OnEnable.
	/// </summary>
	private float allButtonsDisabledTime;

	/// <summary>
	/// Set when a block press is rejected, so that the matching release is rejected too instead of
	/// ending a block that never started.
	/// </summary>
	private bool blockDownWasIgnored;
	/// <summary>
	/// True between an accepted block press and its release; a second press while it is true counts
	/// as ignored.
	/// </summary>
	private bool blockDown;
	/// <summary>
	/// Set when the block button is released before BattleP1.blockActive turns true; Update then
	/// releases the block as soon as the block pose is reached.
	/// </summary>
	private bool playerBlockUpAsSoonAsPossible;

	// syncronize intro
	private bool playerFinishedIntro;
	private bool enemyFinishedIntro;
	private bool cameraFinishedIntro;
	/// <summary>
	/// Camera follow component on Camera.main, taken in OnEnable; it is enabled once the intro is
	/// over and its height follows the requested stance.
	/// </summary>
	private PlayerFollow pf;
	public static BattleManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<BattleManager>();
			}

			return _instance;
		}
	}

	private void OnEnable()
	{
		allButtonsDisabledTime = 0;
		blockDownWasIgnored = false;
		playerBlockUpAsSoonAsPossible = false;
		pf = Camera.main.GetComponent<PlayerFollow>();
	}




	/// <summary>
	/// If the player has no intro emotion, PlayEmotion reports the player finished at once, during
	/// this call. Enabling CameraIntro makes its OnEnable report the camera finished immediately.
	/// </summary>
	public void StartIntro(string playerName, string enemyName)
	{
		playerFinishedIntro = enemyFinishedIntro = cameraFinishedIntro = false;
		allControls.SetActive(false);
		topPanel.SetActive(false);

		txtNameP1.text = playerName;
		txtNameAI.text = enemyName;

		BattleP1.Instance.PlayEmotion();
		BattleAI.Instance.PlayEmotion();

		BattleP1.Instance.GetAnimator().SetInteger ("tauntID", 0);
		BattleAI.Instance.GetAnimator ().SetInteger ("tauntID", 0);

		Camera.main.GetComponent<CameraIntro>().enabled = true;
	}

	public void FinishIntroPlayer()
	{
		playerFinishedIntro = true;
		CheckEveryoneFinishedIntro();
	}

	public void FinishIntroEnemy()
	{
		enemyFinishedIntro = true;
		CheckEveryoneFinishedIntro();
	}

	public void FinishIntroCamera()
	{
		cameraFinishedIntro = true;
		CheckEveryoneFinishedIntro();
	}

	/// <summary>
	/// Every Finish method calls this, so the intro setup runs on whichever report arrives last, in
	/// any order.
	/// </summary>
	private void CheckEveryoneFinishedIntro()
	{
		if ( playerFinishedIntro && enemyFinishedIntro && cameraFinishedIntro ) {
			BattleP1.Instance.RestartAnimator();
			BattleAI.Instance.RestartAnimator();
			pf.player = BattleP1.Instance.transform;
			pf.enabled = true;

			topPanel.SetActive(true);
			allControls.SetActive(true);

			// Buttons stay locked through the ready and fight alerts until RoundStart unlocks
			// them.
			DisableAllButtons();

			// Start up stuff
			bleedingP1.SetActive(false);
			bleedingAI.SetActive(false);

			healthFillP1.fillAmount = 1;
			healthFillAI.fillAmount = 1;

			staminaFillP1.fillAmount = 1;
			staminaFillAI.fillAmount = 1;

			staminaLowP1.SetActive(false);

			// For example, a roundTime of 30 starts the timer at 29.999, and CeilToInt shows 30.
			roundTimer = ResourcesManager.Instance.roundTime - 0.001f; // if I use exact value, it process 31 seconds in the first frame, so I use -0.001f
			txtRoundTime.text = Mathf.CeilToInt(roundTimer).ToString();


			winsP1.SetDefault();
			winsAI.SetDefault();

			alertReady.text = "ROUND " + MainManager.Instance.currentRound;
			alertReady.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Does the same setup as CheckEveryoneFinishedIntro but does not call SetDefault on the wins
	/// indicators, so earlier round wins stay on display.
	/// </summary>
	public void NoIntroStart(string playerName, string enemyName)
	{
		allControls.SetActive(true);
		topPanel.SetActive(true);

		txtNameP1.text = playerName;
		txtNameAI.text = enemyName;

		BattleP1.Instance.RestartAnimator();
		BattleAI.Instance.RestartAnimator();
		pf.player = BattleP1.Instance.transform;
		pf.enabled = true;
		DisableAllButtons();

		// Start up stuff
		bleedingP1.SetActive(false);
		bleedingAI.SetActive(false);

		healthFillP1.fillAmount = 1;
		healthFillAI.fillAmount = 1;

		staminaFillP1.fillAmount = 1;
		staminaFillAI.fillAmount = 1;

		staminaLowP1.SetActive(false);

		roundTimer = ResourcesManager.Instance.roundTime - 0.001f; // if I use exact value, it process 31 seconds in the first frame, so I use -0.001f
		txtRoundTime.text = Mathf.CeilToInt(roundTimer).ToString();

		alertReady.text = "ROUND " + MainManager.Instance.currentRound;
		alertReady.gameObject.SetActive(true);
	}

	/// <summary>
	/// PlayerPrefs key NeedTutorial defaults to 1, so the tutorial shows unless it was stored as
	/// something else. A timeScale of 0 makes deltaTime zero, which freezes the round timer and
	/// LockAllButtons until the scale changes.
	/// </summary>
	public void AfterPlayersReady()
	{
		if (PlayerPrefs.GetInt("NeedTutorial", 1) == 1)
		{
			tutorialPanel.SetActive(true);
			Time.timeScale = 0;
		} else
		{
			AfterTutorial();
		}
	}

	public void AfterTutorial()
	{
		alertFight.SetActive(true);
	}

	/// <summary>
	/// Clearing both death flags lets DeathP1 and DeathAI act again this round; roundOn starts the
	/// bar and timer updates in Update.
	/// </summary>
	public void RoundStart()
	{
		isDeathPlayer = isDeathAI = false;
		roundOn = true;
		EnableAllButtons();
		BattleAI.Instance.StartAlgorithm();
	}

	public void AdjustCameraForStance(StanceType stance)
	{
		pf.heightOffset = MainManager.Instance.GetCamHeightForStance(stance);
	}

	/// <summary>
	/// Maps -1, 0 and 1 to lower, normal and upper; any other code requests StanceType.None.
	/// </summary>
	public void PlayerChangeStance(int stanceCode)
	{
		switch (stanceCode)
		{
			case -1:
				BattleP1.Instance.RequestStance(StanceType.Lower);
				break;

			case 0:
				BattleP1.Instance.RequestStance(StanceType.Normal);
				break;

			case 1:
				BattleP1.Instance.RequestStance(StanceType.Upper);
				break;

			default:
				BattleP1.Instance.RequestStance(StanceType.None);
				break;
		}
	}

	public void PlayerBlockDown() // on press. Hold
	{
		// Rejects the press while the block button is locked or already held, and records the
		// rejection for PlayerBlockUp.
		if (!btnBlock.interactable || blockDown)
		{
			blockDownWasIgnored = true;
			return;
		}

		blockDown = true;
		blockDownWasIgnored = false;

		// Locks everything except the block button, which must stay interactable so that the
		// release can be accepted.
		SetAllButtonsLockState(false, btnBlock);

		BattleP1.Instance.OnButtonPressBlock();
	}

	public void PlayerBlockUp() // on release
	{
		// A rejected or unmatched release clears both flags, so the next press starts from a clean
		// state.
		if (!btnBlock.interactable || blockDownWasIgnored || !blockDown)
		{
			Debug.Log("FailedBlockUp; Reason:");
			string str = !btnBlock.interactable ? "!interactable" : !blockDownWasIgnored ? "!down" : "wasIgnored";
			Debug.Log("<color=red>" + str + "</color>");

			blockDownWasIgnored = false;
			blockDown = false;

			return;
		}

		Debug.Log("BlockUp");
		blockDown = false;
		blockDownWasIgnored = false;
		// The block button stays locked until EnableAllButtons runs, for example when BattleP1
		// returns to Idle after the REWIND animation.
		btnBlock.interactable = false;

		if (BattleP1.Instance.isHit) // If player is hit during block
		{
			// GetHit has already reset the animator, so the only thing to do is drop the block
			// flag without rewinding.
			BattleP1.Instance.blockActive = false;
			return;
		}

		if (BattleP1.Instance.blockActive)
		{
			if (BattleP1.Instance.isBreakBlock) // If player break block, player must be free to block again
			{
				BattleP1.Instance.isBreakBlock = false;
				return;
			}

			BattleP1.Instance.OnButtonReleaseBlock();
		} else
			playerBlockUpAsSoonAsPossible = true;
	}

	public void PlayerAttackStandart()
	{
		// On too little stamina this only shows the low stamina marker; the buttons keep their
		// current state.
		if (!ResourcesManager.Instance.IsEnoughStaminaForAttackP1(BattleP1.Instance.currentStance, false))
		{
			LowStaminaAlert();
			return;
		}

		// All buttons stay locked for the whole attack; BattleP1 unlocks them once both fighters
		// are Idle.
		SetAllButtonsLockState(false);
		BattleP1.Instance.OnButtonPressAtkStandart();
	}

	public void PlayerAttackHeavy()
	{
		if (!ResourcesManager.Instance.IsEnoughStaminaForAttackP1(BattleP1.Instance.currentStance, true))
		{
			LowStaminaAlert();
			return;
		}

		SetAllButtonsLockState(false);
		BattleP1.Instance.OnButtonPressAtkHeavy();
	}

	public void EnableAllButtons()
	{
		// Also turns off any heavy attack trail effects each time the buttons come back.
		BattleP1.Instance.effects.DisableAllSuperAttackEffects();
		
		SetAllButtonsLockState(true);
	}

	public void DisableAllButtons()
	{
		// An untimed lock: stopping the coroutine keeps a pending timed unlock from turning the
		// buttons back on.
		SetAllButtonsLockState(false);

		if (lockerButtons != null)
		{
			StopCoroutine(lockerButtons);
			lockerButtons = null;
		}
	}

	public void DisableAllButtons(float sec)
	{
		if (lockerButtons != null)
		{
			StopCoroutine(lockerButtons);
		}

		SetAllButtonsLockState(false);
		// The coroutine is started by its name as a string, so renaming LockAllButtons breaks this
		// call without a compile error.
		lockerButtons = StartCoroutine("LockAllButtons", sec);
	}

	/// <summary>
	/// Counts deltaTime once per frame until it reaches sec, then unlocks all buttons. For example,
	/// with sec 0.5 at 60 fps this takes about 30 frames.
	/// </summary>
	IEnumerator LockAllButtons(float sec)
	{
		allButtonsDisabledTime = 0;
		yield return new WaitForEndOfFrame();
		do
		{
			allButtonsDisabledTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();

		} while (allButtonsDisabledTime < sec);

		allButtonsDisabledTime = 0;
		lockerButtons = null;

		EnableAllButtons();
	}

	/// <summary>
	/// Sends a synthetic pointer enter and pointer up to the block button to end a held press. If
	/// either event finds no handler, it calls PlayerBlockUp directly. The buttons then stay locked
	/// until something calls EnableAllButtons.
	/// </summary>
	public void ButtonsChangesWhenHit()
	{
		UnityEngine.EventSystems.BaseEventData data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
		bool ptrEnterSuccess = UnityEngine.EventSystems.ExecuteEvents.Execute(btnBlock.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
		bool ptrPressSuccess = UnityEngine.EventSystems.ExecuteEvents.Execute(btnBlock.gameObject, data, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);

		if (!ptrEnterSuccess || !ptrPressSuccess)
		{
			Debug.Log("Fail Block Pointer Event");
			PlayerBlockUp();
		}

		DisableAllButtons();
	}

	/// <summary>
	/// Passing true makes the buttons interactable and false disables them; the button given as
	/// except keeps its state. Any disable stops the timed unlock coroutine.
	/// </summary>
	void SetAllButtonsLockState(bool unlocked, Button except = null)
	{
		if (!unlocked && lockerButtons != null)
		{
			StopCoroutine(lockerButtons);
		}

		if (btnStanceUpper != except)
			btnStanceUpper.interactable = unlocked;

		if (btnStanceNormal != except)
			btnStanceNormal.interactable = unlocked;

		if (btnStanceLower != except)
			btnStanceLower.interactable = unlocked;

		if (btnAttackHeavy != except)
			btnAttackHeavy.interactable = unlocked;

		if (btnAttackStandart != except)
			btnAttackStandart.interactable = unlocked;

		if (btnBlock != except)
			btnBlock.interactable = unlocked;
	}
    
	void Update()
	{
		// Returns early while no BattleP1 exists in the scene.
		if (BattleP1.Instance == null)
			return;

		if (roundOn)
		{
			// The bars are filled from ResourcesManager only while the round runs; a death sets
			// the loser's bar to 0 after roundOn turns false.
			bleedingP1.SetActive(ResourcesManager.Instance.IsBleedingP1());
			bleedingAI.SetActive(ResourcesManager.Instance.IsBleedingAI());

			healthFillP1.fillAmount = ResourcesManager.Instance.GetHealthP1();
			healthFillAI.fillAmount = ResourcesManager.Instance.GetHealthAI();
			staminaFillP1.fillAmount = ResourcesManager.Instance.GetStaminaP1();
			staminaFillAI.fillAmount = ResourcesManager.Instance.GetStaminaAI();

			roundTimer -= Time.deltaTime;
			txtRoundTime.text = Mathf.CeilToInt(roundTimer).ToString();

			// TimesUp clears roundOn, so this fires only once per round.
			if (roundTimer < 0)
			{
				TimesUp();
			}
		}

		// Runs whether or not the round is on, finishing a release deferred by PlayerBlockUp on
		// the frame the block pose is reached.
		if (playerBlockUpAsSoonAsPossible && BattleP1.Instance.blockActive)
		{
			BattleP1.Instance.OnButtonReleaseBlock();
			playerBlockUpAsSoonAsPossible = false;
		}
	}

	public void NotifyPlayerAttack()
	{
		if (BattleAI.Instance == null)
			return;

		BattleAI.Instance.PlayerAttacks();
	}

	public void NotifyPlayerStance()
	{
		if (BattleAI.Instance == null)
			return;

		BattleAI.Instance.PlayerChangesStance();
	}

	public void NotifyPlayerIdle()
	{
		BattleAI.Instance.playerIsIdle = true;
	}

	public void NotifyEnemyIdle()
	{
		BattleP1.Instance.enemyIsIdle = true;
	}

	/// <summary>
	/// Called when the player's attack meets the AI's block in the same stance. ResourcesManager
	/// decides survival, and the AI plays its break either way.
	/// </summary>
	public void EnemyBreakBlock(bool isHeavy, out bool survived)
	{
		ResourcesManager.Instance.ProcessBlockForAI(BattleP1.Instance.currentStance, isHeavy, out survived); // Damage from break is already included in this method
		BattleAI.Instance.AiBreakBlock();
		if (survived)
		{
			BattleAI.Instance.effects.DodgeEffect();
		} else
		{
			DeathAI(true);
		}
	}

	/// <summary>
	/// BattleP1.OnBreakBlock sets isBreakBlock, which the next PlayerBlockUp consumes instead of
	/// rewinding.
	/// </summary>
	public void PlayerBreakBlock(bool isHeavy, out bool survived)
	{
		ResourcesManager.Instance.ProcessBlockForP1(BattleAI.Instance.currentStance, isHeavy, out survived); // Damage from break is already included in this method
		BattleP1.Instance.OnBreakBlock();
		if (survived)
		{
			BattleP1.Instance.effects.DodgeEffect();
		} else
		{
			DeathP1(true);
		}
	}

	public void EnemyGetHit(bool heavy, out bool survived)
	{
		// Defaults to survived, so a missing AI never counts as killed.
		survived = true;

		if (BattleAI.Instance == null)
			return;

		ResourcesManager.Instance.ApplyDamageToAI(BattleP1.Instance.currentStance, heavy, out survived);
		if (survived)
		{
			BattleAI.Instance.GetHit();
		}

		// Blood is emitted even on a killing hit, heavier for heavy attacks.
		if (!heavy)
		{
			BattleAI.Instance.effects.EmitLittleBlood();
		} else
		{
			BattleAI.Instance.effects.EmitLotOfBlood();
		}

		if (!survived)
		{
			DeathAI(true);
		}
	}

	public void PlayerGetHit(bool heavy, out bool survived)
	{
		ResourcesManager.Instance.ApplyDamageToP1(BattleAI.Instance.currentStance, heavy, out survived);
		
		if (survived)
		{
			BattleP1.Instance.GetHit();
		}

		if (!heavy)
		{
			BattleP1.Instance.effects.EmitLittleBlood();
		} else
		{
			BattleP1.Instance.effects.EmitLotOfBlood();
		}

		if (!survived)
		{
			DeathP1(true);
		}
	}

	public bool AreWeInTheSameStance()
	{
		if (BattleAI.Instance == null)
			return false;

		// When there is no AI this returns false, so BattleP1.OnAnimAtk always takes the plain hit
		// path.
		return BattleP1.Instance.currentStance == BattleAI.Instance.currentStance;
	}

	public bool IsEnemyBlocking()
	{
		if (BattleAI.Instance == null)
			return false;
        
		return BattleAI.Instance.blockActive;
	}

	public bool IsPlayerBlocking()
	{
		return BattleP1.Instance.blockActive;
	}

	/// <summary>
	/// BattleP1.LateUpdate applies this speed one frame after a hit.
	/// </summary>
	public float AnimSpeedForPlayerHit()
	{
		return 1f;
	}

	public float AnimSpeedForAiHit()
	{
		return 1f;
	}

	public StanceType PlayerStance()
	{
		return BattleP1.Instance.currentStance;
	}

	public StanceType NotAiStance()
	{
		// Returns the first StanceType value in Enum.GetValues order that is neither None nor the
		// AI's current stance.
		return System.Enum.GetValues(typeof(StanceType)).Cast<StanceType>().First(stance => stance != StanceType.None && stance != BattleAI.Instance.currentStance);
	}

	public StanceType FreeStance()
	{
		// If both fighters share a stance, either of the two other stances can be returned;
		// otherwise the third one is. Since Upper, Normal and Lower are all different from None, a
		// match always exists and First does not throw.
		return System.Enum.GetValues(typeof(StanceType)).Cast<StanceType>().First(stance => stance != StanceType.None && stance != BattleP1.Instance.currentStance && stance != BattleAI.Instance.currentStance);
	}

	public void LowStaminaAlert()
	{
		// Only round setup hides this marker again.
		staminaLowP1.SetActive(true);
	}

	public void BleedDeathP1()
	{
		DeathP1(true);
	}

	public void BleedDeathAI()
	{
		DeathAI(true);
	}

	/// <summary>
	/// RemoveAllListeners first, so a listener left from the previous round does not also fire when
	/// the alert closes.
	/// </summary>
	public void EndRound()
	{
		AlertScript script = alertRoundResult.GetComponent<AlertScript>();
		script.onDisable.RemoveAllListeners();
		alertRoundResult.gameObject.SetActive(true);

		if (isDraw)
		{
			// A draw awards no win to either side.
			script.onDisable.AddListener(NextRound);
		} else if (healthFillP1.fillAmount > 0)
		{
			// If IsWin already reports true for the winner, this round ends the battle; otherwise
			// a win is marked and another round follows.
			if (winsP1.IsWin())
			{
				script.onDisable.AddListener(EndBattle);
				MainManager.Instance.playerWonBattle = true;
			}
			else
			{
				winsP1.SetWin();
				script.onDisable.AddListener(NextRound);
			}
			
		} else
		{
			if (winsAI.IsWin())
			{
				script.onDisable.AddListener(EndBattle);
				MainManager.Instance.playerWonBattle = false;
			}
			else
			{
				winsAI.SetWin();
				script.onDisable.AddListener(NextRound);
			}
			
		}
		
	}

	private void EndBattle()
	{
		MainManager.Instance.GoToProcess(MainManager.GameProcess.EndBattle);
	}

	private void NextRound()
	{
		MainManager.Instance.GoToProcess(MainManager.GameProcess.NextRound);
	}

	private void DeathP1(bool fromBleed = true)
	{
		// Guards against repeated calls from a hit and from bleeding in the same round.
		if (isDeathPlayer)
			return;

		isDeathPlayer = true;

		// If the round has already ended, for example because the AI died first in the same
		// exchange, this death makes it a draw and overwrites the WINS text with DRAW.
		isDraw = !roundOn;
		roundOn = false;

		allControls.SetActive(false);
		healthFillP1.fillAmount = 0;
		ResourcesManager.Instance.StopRound();
		alertBreak.text = "K.O.";
		alertRoundResult.text = txtNameAI.text + " WINS";

		if (isDraw)
		{
			alertRoundResult.text = "DRAW";
		}

		alertBreak.gameObject.SetActive(true);

		BattleP1.Instance.Die();
		// Break(false) keeps the winner's animator running at speed 1.
		BattleAI.Instance.Break(false);
	}

	private void DeathAI(bool fromBleed = true)
	{
		if (isDeathAI)
			return;

		isDeathAI = true;

		// Same draw rule as DeathP1: a second death after the round has ended turns the result
		// into DRAW.
		isDraw = !roundOn;

		roundOn = false;

		allControls.SetActive(false);
		healthFillAI.fillAmount = 0;
		ResourcesManager.Instance.StopRound();
		alertBreak.text = "K.O.";
		alertRoundResult.text = txtNameP1.text + " WINS";

		if (isDraw)
		{
			alertRoundResult.text = "DRAW";
		}

		alertBreak.gameObject.SetActive(true);

		BattleAI.Instance.Die();
		BattleP1.Instance.Break(false);
	}

	private void TimesUp()
	{
		isDraw = true;

		roundOn = false;
		allControls.SetActive(false);
		ResourcesManager.Instance.StopRound();
		alertBreak.text = "TIME OUT";
		alertRoundResult.text = "DRAW";
		alertBreak.gameObject.SetActive(true);

		// Break(true) sets both animators' speed to 0, freezing both fighters in place for the
		// time out.
		BattleAI.Instance.Break(true);
		BattleP1.Instance.Break(true);
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
}
