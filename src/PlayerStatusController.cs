/*
 * Runs the player's dodge and the timed reaction to each kind of hit, moving the
 * CharacterController in fixed steps inside coroutines. Most hit methods remove control and life
 * regeneration, set invulnerable, and choose the rolling or normal animation from the dodging
 * flag. Their coroutines move or wait, in several cases pass playerStatus through Recovering back
 * to Normal, and return control only when PlayerController reports the player alive. Delayed death
 * checks run separately on GameController. Awake snapshots several inspector values, and the
 * coroutines restore them after use, so a change to those public fields lasts for one use.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class PlayerStatusController : MonoBehaviour {

	public PlayerStatus playerStatus { get; private set; }
	/// <summary>
	/// True from Dodge until dodgeExtraCooldown after the roll's end event, or until
	/// ForceStopDodge; hit methods read it to pick the while-rolling animation.
	/// </summary>
	public bool dodging         { get; private set; }
	public bool invulnerable        { get; private set; }
	/// <summary>
	/// Kept apart from invulnerable and set only by DodgeInvulnerabilityWindowCo, so a hit reaction
	/// clearing invulnerable does not end a dodge window.
	/// </summary>
	public bool invulnerableFromDodge        { get; private set; }
	/// <summary>
	/// True while the thrown reaction carries the player; cleared when that travel ends or when
	/// ThrownHitBackWall takes over.
	/// </summary>
	public bool beingThrownBackwards        { get; private set; }
	/// <summary>
	/// Stored by DoGetHitThrown for the current throw and not reset anywhere here.
	/// </summary>
	public MeleeAttackDestructionType throwPlayerDestructionType         { get; private set; }


	//=================================================================================
	// Unity Inspector Fields:

	[Header("Dodge")]
	public float dodgeDuration;
	public float dodgeDistance;
	/// <summary>
	/// The after-roll speed and direction factor go to PlayerController when the roll ends;
	/// EndDodgeFromAnimationEvent uses the Plus or Minus pair when stats change the dodge duration.
	/// </summary>
	public float dodgeSpeedAfterRoll;
	public float dodgeMoveDirectionAfterRoll;
	public float dodgeSpeedAfterRollPlus;
	public float dodgeMoveDirectionAfterRollPlus;
	public float dodgeSpeedAfterRollMinus;
	public float dodgeMoveDirectionAfterRollMinus;
	public float dodgeExtraCooldown;

	[Header("Hit Small")]
	public float getHitSmallDuration;
	public float getHitSmallDistance;
	public float getHitSmallDeathSequenceDelay;

	[Header("Hit Medium")]
	public float getHitMediumDuration;
	public float getHitMediumAngleOffset;
	public float getHitMediumDeathSequenceDelay;

	[Header("Hit Slide")]
	public float getHitSlideDuration;
	public float getHitSlideDistance ;
	public AnimationCurve getHitSlideCurve ;
	public float getHitSlideAngleOffset ;
	/// <summary>
	/// Fraction of the slide, 0 to 1, after which every step checks for death; 0.6 means checks run
	/// from 60% of getHitSlideDuration onward.
	/// </summary>
	public float getHitSlideDeathPerc ;
	public float getHitSlideDeathSequenceDelay ;

	[Header("Hit Smash")]
	public float getHitSmashDuration;
	public float getHitSmashRecovery;
	public float getHitSmashInvulnerableDuration;
	public float getHitSmashTorchHaloOnDelay;
	public float getHitSmashDeathSequenceDelay ;

	[Header("Hit Thrown")]
	public float getHitThrowDuration;
	public float getHitThrowDistance ;
	public float getHitThrownDecelerationRate;
	public float getHitThrowRecoveryTime;
	public float getHitThrowTorchHaloOnDelay;
	public float getHitThrowHitwallTorchHaloOnDelay;
	/// <summary>
	/// Length of the backward raycast that decides whether the throw gets an extra half second of
	/// travel.
	/// </summary>
	public float getHitThrowHitWallCheck;
	public float getHitThrowToWallDeathSequenceDelay ;
	public float getHitThrowToFloorDeathSequenceDelay ;

	[Header("Hit Collapse")]
	public float getHitCollapseDuration;
	public float getHitCollapseRecovery;
	public float getHitCollapseDeathSequenceDelay;

	[Header("Hit Electrocuted")]
	public float getHitElectrocutedDuration;
	public float getHitElectrocutedRecovery;
	public float getHitElectrocutedDeathSequenceDelay;


	//=================================================================================
	// Private Fields:

	// basic components
	private Transform myTransform;
	private PlayerAnimationController animationController;
	private CharacterController characterController;
	private PlayerController playerController;
	private PlayerAnimationConfig playerAnimationConfig;

	// default values
	private float defaultGetHitSlideDuration;
	private float defaultGetHitSlideDistance ;
	private float defaultGetHitSmashDuration;
	private float defaultGetHitSmashRecovery;
	private float defaultGetHitThrownDuration;
	private float defaultGetHitThrownDistance ;
	/// <summary>
	/// Handle of the running throw so ThrownHitBackWall can stop it; null when no throw is running.
	/// </summary>
	private Coroutine getHitThrowCoroutine;
	private float defaultGetHitElectrocutedDuration;
	private float defaultGetHitElectrocutedRecovery;
	private float defaultDodgeDuration;
	private float defaultDodgeDistance;

	// other fields
	private Coroutine dodgeCoroutine;
	/// <summary>
	/// Each Dodge adds a fresh id, and ForceStopDodge removes the current one, so a later animation
	/// event for a stopped dodge finds its id missing and is ignored.
	/// </summary>
	private int currentForceStoppedDodgeId;
	private List<int> hasForceStoppedDodge = new List<int>();



	//=================================================================================
	// External Functions:

	public void SetStatus( PlayerStatus playerStatus ) {
		this.playerStatus = playerStatus;
	}

	public void Invulnerable( bool state ) {
		invulnerable = state;
	}

    public void InvulnerableFromDodge(bool state )
    {
        invulnerableFromDodge = state;
    }

    /// <summary>
    /// Callers start this on GameController, so the delayed check keeps running if this component's
    /// object is disabled or destroyed.
    /// </summary>
    private IEnumerator CheckPlayerDiedDeathSequenceCo( float delay, bool alreadyOnGround = false ) {
		yield return new WaitForSeconds( delay );
		PlayerController.instance.CheckIfPlayerDied( alreadyOnGround );
	}

	/// <summary>
	/// Only plays the animation; control, invulnerability and death checks are left as they are.
	/// </summary>
	public void DoGetHitSmall( Vector3 direction ) {
		animationController.GetHitSmall();
	}


	public void DoGetHitMedium( Vector3 direction ) {
		if( getHitMediumAngleOffset > 0f ) {
			// Turns the hit direction by the offset to a random side about the vertical axis: an
			// offset of 20 gives +20 or -20 degrees with equal odds.
			direction = Quaternion.AngleAxis( Random.value < 0.5f ? getHitMediumAngleOffset : -getHitMediumAngleOffset, Vector3.up ) * direction;
		}

		// Faces a point five units against the hit direction, so a hit along +x leaves the player
		// looking toward -x.
		myTransform.LookAt2D( myTransform.position + ( -direction * 5f ) );
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );
		Invulnerable( true );
		animationController.GetHitMedium();
		StartCoroutine( GetHitMediumDurationCo() );
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitMediumDeathSequenceDelay ) );
	}

	private IEnumerator GetHitMediumDurationCo()
	{
		var duration = getHitMediumDuration;
		// Counts down in fixed steps: a duration of 0.3 with a fixedDeltaTime of 0.02 takes about
		// 15 steps.
		while ( duration > 0f ) {
			duration -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		// Control and invulnerability come back only when CheckIfPlayerDied reports no death;
		// otherwise they stay as the hit left them.
		if( !PlayerController.instance.CheckIfPlayerDied( false ) ) {
			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );
		}
	}


	public void DoGetHitSlide( Vector3 direction, MeleeAttackPlayerFeedbackType feedbackType = MeleeAttackPlayerFeedbackType.Default ) {
		if( getHitSlideAngleOffset > 0f ) {
			direction = Quaternion.AngleAxis( Random.value < 0.5f ? getHitSlideAngleOffset : -getHitSlideAngleOffset, Vector3.up ) * direction;
		}

		myTransform.LookAt2D( myTransform.position + ( -direction * 5f ) );
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );
		Invulnerable( true );

		var directionNormalized = direction.normalized;

		if( dodging ) {
			animationController.GetHitWhileRollSlide();
		}
		else {
			animationController.GetHitSlide( feedbackType );
		}

		StartCoroutine( DoGetHitSlideCo( directionNormalized ) );
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitSlideDeathSequenceDelay ) );
	}

	private IEnumerator DoGetHitSlideCo( Vector3 direction ) {
		Vector3 movementVector = Vector3.zero;
		// Distance per fixed step before curve scaling. A distance of 3 over 0.5 seconds with a
		// fixedDeltaTime of 0.02 gives 0.12 per step, or 3 units in total if the curve stays at 1.
		var speed = getHitSlideDistance / getHitSlideDuration * Time.fixedDeltaTime;
		var duration = getHitSlideDuration;

		while( duration > 0f ) {
			// Goes from 0 to 1 over the slide and samples getHitSlideCurve, which scales each
			// step's horizontal move.
			float normalizedTime = 1 - ( duration / getHitSlideDuration );
			var curve = getHitSlideCurve.Evaluate( normalizedTime );
			movementVector = ( direction * speed) * curve;
			// The vertical part is replaced with one step of gravity, which keeps pulling the
			// controller down during the slide.
			movementVector.y = GameSettings.instance.Gravity * Time.fixedDeltaTime;
			characterController.Move( movementVector );

			if( 1 - ( duration / getHitSlideDuration ) > getHitSlideDeathPerc ) {
				PlayerController.instance.CheckIfPlayerDied( false );
			}

			duration -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}

		// Restores the values captured in Awake, so any change to the slide fields applies to one
		// slide only.
		getHitSlideDistance = defaultGetHitSlideDistance;
		getHitSlideDuration = defaultGetHitSlideDuration;

		if( !PlayerController.instance.CheckIfPlayerDied( false ) ) {
			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );
		}
	}


	public void DoGetHitSmash( Vector3 direction ) {
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );

		Invulnerable( true );
		// Invulnerability ends on its own timer after getHitSmashInvulnerableDuration, apart from
		// the knockdown and recovery; DoGetHitSmashCo never clears it.
		StartCoroutine( SmashInvulnerabilityWindowCo( getHitSmashInvulnerableDuration ) );

		// The torch halo stays off through the smash and turns back on getHitSmashTorchHaloOnDelay
		// seconds after control returns, and only if the player survived.
		PlayerController.instance.GetInventory().TurnTorchHaloOn( false, false );
		var directionNormalized = direction.normalized;


		if( dodging ) {
			animationController.GetHitWhileRollSmash();
		}
		else {
			animationController.GetHitSmash();
		}

		StartCoroutine( DoGetHitSmashCo( directionNormalized ) );
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitSmashDeathSequenceDelay ) );
	}

	private IEnumerator SmashInvulnerabilityWindowCo( float duration ) {
		yield return new WaitForSeconds( duration );
		Invulnerable( false );
	}

	private IEnumerator DoGetHitSmashCo( Vector3 direction ) {
		yield return new WaitForSeconds( getHitSmashDuration );
		
		// Passes true, the same flag CheckPlayerDiedDeathSequenceCo forwards as alreadyOnGround;
		// the recovery animation plays only while the player is alive.
		if( !PlayerController.instance.CheckIfPlayerDied( true ) ) {
			animationController.GetHitSmashRecovery();
		}

		// Duration resets right after its wait and recovery after its own, so both hold their
		// Awake values again before control returns.
		getHitSmashDuration = defaultGetHitSmashDuration;
		playerStatus = PlayerStatus.Recovering;
		yield return new WaitForSeconds( getHitSmashRecovery );
		getHitSmashRecovery = defaultGetHitSmashRecovery;
		playerStatus = PlayerStatus.Normal;

		if( !PlayerController.instance.CheckIfPlayerDied( false ) ) {
			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );

			this.ExecuteAfter( getHitSmashTorchHaloOnDelay, () => {
				PlayerController.instance.GetInventory().TurnTorchHaloOn( true, false );
			});
		}
	}


	public void DoGetHitCollapse( Vector3 direction ) {
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );
		Invulnerable( true );
		var directionNormalized = direction.normalized;

		if( dodging ) {
			animationController.GetHitWhileRollCollapse();
		}
		else {
			animationController.GetHitCollapse();
		}

		StartCoroutine( DoGetHitCollapseCo( directionNormalized ) );
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitCollapseDeathSequenceDelay ) );
	}

	/// <summary>
	/// Collapse duration and recovery are read straight from the inspector fields and have no
	/// stored defaults.
	/// </summary>
	private IEnumerator DoGetHitCollapseCo( Vector3 direction ) {
		yield return new WaitForSeconds( getHitCollapseDuration );
		animationController.GetHitCollapseRecovery();

		playerStatus = PlayerStatus.Recovering;
		yield return new WaitForSeconds( getHitCollapseRecovery );
		playerStatus = PlayerStatus.Normal;

		if( !PlayerController.instance.CheckIfPlayerDied( false ) ) {
			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );
		}
	}


	public void DoGetHitElectrocuted( Vector3 direction ) {
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );
		Invulnerable( true );
		var directionNormalized = direction.normalized;

		if( dodging ) {
			animationController.GetHitWhileRollElectrocuted();
		}
		else {
			animationController.GetHitElectrocuted();
		}

		StartCoroutine( DoGetHitElectrocutedCo( directionNormalized ) );
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitElectrocutedDeathSequenceDelay ) );
	}

	/// <summary>
	/// Status stays Recovering for getHitElectrocutedRecovery. Both timings then return to their
	/// Awake values whether or not the player survived.
	/// </summary>
	private IEnumerator DoGetHitElectrocutedCo( Vector3 direction ) {
		yield return new WaitForSeconds( getHitElectrocutedDuration );
		animationController.GetHitElectrocutedRecovery();

		playerStatus = PlayerStatus.Recovering;
		yield return new WaitForSeconds( getHitElectrocutedRecovery );
		playerStatus = PlayerStatus.Normal;

		getHitElectrocutedDuration = defaultGetHitElectrocutedDuration;
		getHitElectrocutedRecovery = defaultGetHitElectrocutedRecovery;

		if( !PlayerController.instance.CheckIfPlayerDied( false ) ) {
			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );
		}
	}


	/// <summary>
	/// No death check is scheduled here. DoGetHitThrowCo schedules it on landing, or
	/// ThrownHitBackWall does when a wall is struck.
	/// </summary>
	public void DoGetHitThrown( Vector3 direction, MeleeAttackDestructionType playerDestructionType = MeleeAttackDestructionType.None, MeleeAttackPlayerFeedbackType feedbackType = MeleeAttackPlayerFeedbackType.Default ) {
		MyEventController.PlayAudioEvent( AudioEventData.instance.GetHitThrownFly );
		myTransform.LookAt2D( myTransform.position + ( -direction * 5f ) );
		playerController.CanControl( false );
		playerController.CanHealWithLifeRegeneration( false );
		Invulnerable( true );
		PlayerController.instance.GetInventory().TurnTorchHaloOn( false, false );

		beingThrownBackwards = true;
		throwPlayerDestructionType = playerDestructionType;
		var directionNormalized = direction.normalized;

		if( dodging ) {
			animationController.GetHitWhileRollThrown();
		}
		else {
			animationController.GetHitThrown( feedbackType );
		}

		// The handle is kept so a wall hit can cut the flight short.
		getHitThrowCoroutine = StartCoroutine( DoGetHitThrowCo( directionNormalized ) );
	}

	private IEnumerator DoGetHitThrowCo( Vector3 direction ) {
		Vector3 movementVector = Vector3.zero;
		// Same per-step formula as the slide, with no curve, so every step covers the same
		// distance.
		var speed = getHitThrowDistance / getHitThrowDuration * Time.fixedDeltaTime;
		var duration = getHitThrowDuration;

		while( duration > 0f ) {
			movementVector = direction * speed;
			movementVector.y = GameSettings.instance.Gravity * Time.fixedDeltaTime;
			characterController.Move( movementVector );

			duration -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		// Casts from 0.5 units above the position, toward the player's back, for
		// getHitThrowHitWallCheck units against furniture, walls and doors. On a hit the player
		// travels another half second at the same speed.
		if( Physics.Raycast( myTransform.position + ( Vector3.up * 0.5f ), -myTransform.forward, getHitThrowHitWallCheck, LayerMask.GetMask( new string[] { Layers.Furniture, Layers.Walls, Layers.Doors } ) ) ) {
			duration = 0.5f;
			
			while( duration > 0f ) {
				movementVector = direction * speed;
				movementVector.y = GameSettings.instance.Gravity * Time.fixedDeltaTime;
				characterController.Move( movementVector );

				duration -= Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}
		}
		
		beingThrownBackwards = false;
		animationController.GetHitThrownRecovery( false );

		// Time spent decelerating counts toward getHitThrowRecoveryTime.
		var decelerationTimeElapsed = 0f;

		while( speed > 0f ) {
			// Each step removes rate times fixedDeltaTime from the per-step speed. From 0.12 with
			// a rate of 0.5 and a step of 0.02, it loses 0.01 per step and reaches zero after 12
			// steps, or 0.24 seconds.
			speed -= getHitThrownDecelerationRate * Time.fixedDeltaTime;

			if( speed > 0f ) {
				movementVector = direction * speed;
				movementVector.y = GameSettings.instance.Gravity * Time.fixedDeltaTime;
				characterController.Move( movementVector );
			}

			decelerationTimeElapsed += Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		// Collisions with enemies stay off through recovery and come back only if the player
		// survived.
		playerController.EnableCollisionsWithEnemy( false );
		
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitThrowToFloorDeathSequenceDelay, true ) );

		playerStatus = PlayerStatus.Recovering;
		// Waits out the rest of the recovery: with a recovery time of 1 and 0.24 seconds already
		// spent decelerating, that is 0.76 seconds.
		yield return new WaitForSeconds( getHitThrowRecoveryTime - decelerationTimeElapsed );

		playerStatus = PlayerStatus.Normal;
		
		getHitThrowDistance = defaultGetHitThrownDistance;
		getHitThrowDuration = defaultGetHitThrownDuration;
		
		if( !PlayerController.instance.CheckIfPlayerDied( true ) ) {
			animationController.ResetStates();
			// Collisions and control come back only after the frame in which ResetStates ran has
			// ended.
			yield return new WaitForEndOfFrame();
			playerController.EnableCollisionsWithEnemy( true );

			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );

			this.ExecuteAfter( getHitThrowTorchHaloOnDelay, () => {
				PlayerController.instance.GetInventory().TurnTorchHaloOn( true, false );
			});
		}

		// Cleared so a later ThrownHitBackWall sees no running throw.
		getHitThrowCoroutine = null;
	}

	/// <summary>
	/// Ends the flight at once and switches to recovery. Recovery starts even when no throw
	/// coroutine is running.
	/// </summary>
	public void ThrownHitBackWall( bool hitWall ) {
		if( getHitThrowCoroutine != null ) {
			StopCoroutine( getHitThrowCoroutine );
			getHitThrowCoroutine = null;
		}

		StartCoroutine( ThrowBackHitWallCo( hitWall ) );
		// Uses the wall delay for the death check instead of the floor delay used after a normal
		// landing.
		GameController.instance.StartCoroutine( CheckPlayerDiedDeathSequenceCo( getHitThrowToWallDeathSequenceDelay ) );
	}

	private IEnumerator ThrowBackHitWallCo( bool hitWall ) {
		beingThrownBackwards = false;
		animationController.GetHitThrownRecovery( hitWall );

		playerStatus = PlayerStatus.Recovering;
		// Waits the full recovery time, since no deceleration time has been spent.
		yield return new WaitForSeconds( getHitThrowRecoveryTime );
		playerStatus = PlayerStatus.Normal;
		
		getHitThrowDistance = defaultGetHitThrownDistance;
		getHitThrowDuration = defaultGetHitThrownDuration;
		
		if( !PlayerController.instance.CheckIfPlayerDied( true ) ) {
			animationController.ResetStates();
			yield return new WaitForEndOfFrame();
			playerController.EnableCollisionsWithEnemy( true );

			playerController.CanControl( true );
			playerController.CanHealWithLifeRegeneration( true );
			Invulnerable( false );

			this.ExecuteAfter( getHitThrowHitwallTorchHaloOnDelay, () => {
				PlayerController.instance.GetInventory().TurnTorchHaloOn( true, false );
			});
		}
	}


	//=================================================================================
	// Public Functions:

	public void Dodge( Vector3 direction ) {
		// Stops the previous dodge's movement so two DoDodgeCo loops never move the player
		// together; that dodge's invulnerability window coroutine keeps running.
		if( dodgeCoroutine != null ) {
			StopCoroutine( dodgeCoroutine );
		}

		dodging = true;

		// Keeps the id and the list bounded: past 512 both restart, and the next id becomes 1.
		if( currentForceStoppedDodgeId > 512 ) {
			currentForceStoppedDodgeId = 0;
			hasForceStoppedDodge.Clear();
		}

		hasForceStoppedDodge.Add( ++currentForceStoppedDodgeId );

		if( direction != Vector3.zero ) {
			// Builds a horizontal look vector from the input. Direction (0,0,1) becomes (0,0,5)
			// once y is flattened, so the player faces +z; a zero direction keeps the current
			// facing.
			var forwardDirection = myTransform.position + new Vector3( direction.x, myTransform.position.y, direction.z ) * 5f;
			forwardDirection.y = transform.position.y;
			myTransform.rotation = Quaternion.LookRotation( forwardDirection - myTransform.position );
		}
		
		playerController.CanControl( false );
		// PlayerController gets the after-roll speed with the current forward at the start of the
		// roll.
		playerController.SetDodgeMovespeedAndDirection( dodgeSpeedAfterRoll, myTransform.forward );
		playerController.OnDodge.Invoke();

		dodgeCoroutine = StartCoroutine( DoDodgeCo( direction ) );
		
		AnalyticsController.DidDodge();
	}

	public void ForceStopDodge() {
		if( dodgeCoroutine != null ) {
			hasForceStoppedDodge.Remove( currentForceStoppedDodgeId );
			StopCoroutine( dodgeCoroutine );
			dodging = false;
			playerController.SetDodgeMovespeedAndDirection( 0f, myTransform.forward, false );
		}
	}

	private IEnumerator DoDodgeCo( Vector3 direction ) {
		StartCoroutine( DodgeInvulnerabilityWindowCo() );

		// The duration and distance are scaled down while a hit or alert slow effect is active.
		// Distance is scaled on a local copy, so the field keeps its value.
		var dodgeDurationWithEffects = PlayerStats.instance.GetDodgeDuration( dodgeDuration );
		var dodgeDistanceWithEffects = dodgeDistance;

		// The matching effect is cast to SlowEffect. A duration of 0.4 with a
		// dodgeDurationPercentage of 0.25 becomes 0.3, and a distance of 4 with a reduction of 0.5
		// becomes 2.
		if( playerController.GetCurrentEffects().Exists( effect => effect.effectType == EffectType.PlayerHit || effect.effectType == EffectType.FurnitureThrowerAlert ) ) {
			var slowEffect = (SlowEffect) playerController.GetCurrentEffects().FirstOrDefault( effect => effect.effectType == EffectType.PlayerHit || effect.effectType == EffectType.FurnitureThrowerAlert );
			dodgeDurationWithEffects *= ( 1f - slowEffect.dodgeDurationPercentage );
			dodgeDistanceWithEffects *= ( 1f - slowEffect.dodgeDistanceReduction );
		}

		animationController.Dodge( dodgeDurationWithEffects );
		Vector3 movementVector = Vector3.zero;
		// Per-step distance: 2 units over 0.3 seconds at a fixedDeltaTime of 0.02 is about 0.133
		// per step.
		var speed = dodgeDistanceWithEffects / dodgeDurationWithEffects * Time.fixedDeltaTime;
		var duration = dodgeDurationWithEffects;

		// The >= test lets one more step run when the countdown lands exactly on zero.
		while( duration >= 0f ) {
			movementVector = direction * speed;
			movementVector.y = GameSettings.instance.Gravity * Time.fixedDeltaTime;
			characterController.Move( movementVector );

			duration -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Returns early when the current dodge was force-stopped, so a late animation event cannot
	/// start after-roll movement.
	/// </summary>
	public void EndDodgeFromAnimationEvent() {
		if( !hasForceStoppedDodge.Contains( currentForceStoppedDodgeId ) ) {
			return;
		}

		// Dodge distance and duration return to their Awake values before the ratio below is
		// taken.
		dodgeDistance = defaultDodgeDistance;
		dodgeDuration = defaultDodgeDuration;
		animationController.EndDodge();

		var dodgeDurationWithArsenal = PlayerStats.instance.GetDodgeDuration( dodgeDuration );
		// Ratio of base to stat-adjusted duration. A base of 0.4 cut to 0.32 by stats gives 1.25
		// and the Plus values, a stretch to 0.5 gives 0.8 and the Minus values, and equal
		// durations keep the plain after-roll values.
		var percentage = dodgeDuration / dodgeDurationWithArsenal;
		var speed = dodgeSpeedAfterRoll;
		var direction = myTransform.forward * dodgeMoveDirectionAfterRoll;

		if( percentage < 1f ) {
			speed = dodgeSpeedAfterRollMinus;
			direction = myTransform.forward * dodgeMoveDirectionAfterRollMinus;
		}
		else if( percentage > 1f ) {
			speed = dodgeSpeedAfterRollPlus;
			direction = myTransform.forward * dodgeMoveDirectionAfterRollPlus;
		}

		playerController.SetDodgeMovespeedAndDirection( speed, direction, false );

		// The dodging flag and the lock on control hold for dodgeExtraCooldown seconds after the
		// roll ends.
		this.ExecuteAfter( dodgeExtraCooldown, () => {
			dodging = false;
			playerController.CanControl( true );
			dodgeCoroutine = null;
		});
	}

	private IEnumerator DodgeInvulnerabilityWindowCo() {
		// Invulnerability starts after the setting's min and lasts for the stats' window duration:
		// a min of 0.1 and a duration of 0.3 cover 0.1 to 0.4 seconds into the dodge.
		var startDelay = GameSettings.instance.PlayerDodgeInvulnerabilityWindow.min;
		yield return new WaitForSeconds( startDelay );

		InvulnerableFromDodge( true );

		var duration = PlayerStats.instance.GetDodgeWindowDuration();
		yield return new WaitForSeconds( duration );

		InvulnerableFromDodge( false );
	}


	//=================================================================================
	// Utility Functions:

	void Awake() {
		myTransform = transform;
		animationController = GetComponent<PlayerAnimationController>();
		characterController = GetComponent<CharacterController>();
		playerController = GetComponent<PlayerController>();
		// Takes the first config found; indexing throws when the folder holds none.
		playerAnimationConfig = Resources.LoadAll<PlayerAnimationConfig>( "Config/Player/Animations" )[0];

		// These snapshots are the defaults that the dodge and hit coroutines write back after each
		// use.
		defaultDodgeDistance = dodgeDistance;
		defaultDodgeDuration = dodgeDuration;
		defaultGetHitSlideDistance = getHitSlideDistance;
		defaultGetHitSlideDuration = getHitSlideDuration;
		defaultGetHitSmashRecovery = getHitSmashRecovery;
		defaultGetHitSmashDuration = getHitSmashDuration;
		defaultGetHitThrownDistance = getHitThrowDistance;
		defaultGetHitThrownDuration = getHitThrowDuration;
		defaultGetHitElectrocutedDuration = getHitElectrocutedDuration;
		defaultGetHitElectrocutedRecovery = getHitElectrocutedRecovery;

		// Status starts at Normal, the value the recovery coroutines return to.
		playerStatus = PlayerStatus.Normal;
	}
}
