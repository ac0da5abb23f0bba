/*
 * Handles a character's use of the ball: whether it may take the ball, which teammate to pass to,
 * and turning the charge value ShootCharge into a shot or pass force handed to the Ball singleton.
 * UpdateBalance copies the character's stats into the strength and angle curves, and it runs again
 * before a pass target is stored, before each shot and before each pass. The usual order is
 * SetOrFindPassTarget, which stores PassCandidate, then ExecuteBallAction, which sets
 * CurrentAction and branches to ExecuteShoot or ExecutePass. Those read ShootCharge, and
 * ExecutePass also reads PassCandidate, which must already be set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.signal.impl;

using Branevia.Common.Utilities;

using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;


namespace Branevia.SuperstarSoccer.Gameplay
{
	public class BallOwner : ActorComponent<CharacterActor>
	{
		/// The pivot for the ball.
		public Transform BallPivot;
		public Transform HeadStrikeBallPivot;

		/// The default pass height.
		public float PassHeight					= 0.35f;
		/// The default high pass height.
		public float HighPassHeight				= 2.0f;
		/// Amount of charge at which a high pass will be executed.
		public float ChargeAmountToGoHighPass	= 0.5f;

		[Header("Parameters for pass target choosing")]
		/// [0..1] weight to the direction, 0 = doens't matter; 1 = must be face the direction.
		public float DirectionWeight	= 0.5f;

		/// [0..1] weight to the distance, 0 = doens't matter; 1 = must be close as possible.
		public float DistanceWeight		= 1.0f;

		/// <summary>
		/// UpdateBalance overwrites the bounds of every curve below from character stats, so values
		/// set here only last until the next balance update.
		/// </summary>
		[Header("These should be set by balance")]
		/// The strenght curve.
		public LinearStepCurve PassStrengthCurve = new LinearStepCurve();
		/// The high pass strength curve.
		public LinearStepCurve HighPassStrengthCurve = new LinearStepCurve();
		/// The head pass strength curve.
		public LinearStepCurve HeadPassStrengthCurve = new LinearStepCurve();
		/// The shoot strength curve.
		public LinearStepCurve ShootStrengthCurve = new LinearStepCurve();
		/// The shooting horizontal angle curve.
		public LinearStepCurve ShootHorizontalAngleCurve = new LinearStepCurve();
		/// The shooting vertical angle curve.
		public LinearStepCurve ShootVerticalAngleCurve = new LinearStepCurve();
		/// The chip shot strenght curve.
		public LinearStepCurve ChipShotStrengthCurve	= new LinearStepCurve();
		/// The ball pass desired power.
		public LinearStepCurve AdvancedPassDistanceCurve	= new LinearStepCurve();
		/// Maximum distance that this character can pass the ball.
		public float MaxPassDistance			= 10f;
		/// Minimum desired pass power.
		public float MinAdvancedPassDistance		= 0.5f;
		/// Maximum desired pass power.
		public float MaxAdvancedPassDistance		= 2f;

		/// <summary>
		/// ExecutePass passes one of these to Ball.Pass as its horizontal offset, HighPassAngle for
		/// high passes and PassAngle otherwise.
		/// </summary>
		[Header("ShootAngles")]
		public float PassAngle			= 10.0f;
		public float HighPassAngle		= 45.0f;

		/// <summary>
		/// A head strike picks its vertical angle uniformly between these two bounds.
		/// </summary>
		public float MaxHeadStrikeAngle = 10.0f;
		public float MinHeadStrikeAngle = -10.0f;

		/// <summary>
		/// A head pass picks its horizontal offset uniformly between these two bounds.
		/// </summary>
		public float MaxHeadPassAngle = 15.0f;
		public float MinHeadPassAngle = -15.0f;

		/// <summary>
		/// Lets CanPickBall succeed while an opponent owns the ball; a teammate's ball can never be
		/// taken.
		/// </summary>
		public bool CanStealBall;

		/// <summary>
		/// Compared with the perfect shot and perfect pass windows and the high pass start point,
		/// and used as the x value of the shot curves; it is reset to zero after a shot but not
		/// after a pass.
		/// </summary>
		public float ShootCharge { get; set; }
		public BallOwner PassCandidate { get; set; }

		public bool HasBall { get { return Ball.Instance.Owner == this; } }
		public FieldSide Team {
			get {
				if (Actor == null) {
					Debug.LogError("Actor is null for " + name);
				}
				return Actor.Team;
			}
		}

		/// <summary>
		/// All conditions must hold: an enabled picker or goalkeeper status, a running match timer,
		/// network approval when in a networked game, a free ball or a stealable opponent's ball,
		/// and the character not being stunned.
		/// </summary>
		public bool CanPickBall {
			get {
				return (
					(BallPicker != null && BallPicker.enabled || Actor.IsGoalKeeper)
					&& MatchController.MatchTimerRunning
					&& (!NetworkManager.IsInGame || NetworkManager.IsInGame && NetworkBall.Instance.CanCharacterGetBall(this))
					&& (Ball.Instance.Owner == null || (Ball.Instance.Owner.Team != Actor.Team && CanStealBall))
					&& !Actor.IsStunned
				);
			}

			// The setter only toggles the picker component, so reading the property right after
			// setting it true can still return false.
			set {
				if (BallPicker != null) {
					BallPicker.enabled = value;
				}
			}
		}

		/// <summary>
		/// Dispatched after each pass with the receiver and whether it was a high pass.
		/// </summary>
		public Signal<BallOwner, bool> OnPassBall = new Signal<BallOwner, bool>();

		public bool IsKicking { get; set; }

		public BallPicker BallPicker { get; private set; }

		/// <summary>
		/// Reused by GetPassTarget and cleared before each fill.
		/// </summary>
		private List<CharacterActor> m_characterList = new List<CharacterActor>();

		private void Awake()
		{
			// The picker is looked up in child objects, so it can sit on a separate trigger object
			// under the character.
			BallPicker = GetComponentInChildren<BallPicker>();
		}

		private void Update()
		{
			// If the timer is not running, keep the ball loose
			if (HasBall && !MatchController.MatchTimerRunning) {
				// While the match timer is stopped, the ball is released again every frame, so no
				// one can keep holding it.
				Ball.Instance.Loose();
			}
		}

		/// <summary>
		/// Takes the curve by ref so that a null field is replaced with a new curve before its
		/// bounds are written.
		/// </summary>
		private void SetCurveValues(ref LinearStepCurve p_Curve, float p_minX, float p_maxX, float p_minY, float p_maxY)
		{
			if (p_Curve == null)
			{
				p_Curve = new LinearStepCurve();
			}

			p_Curve.m_min.x = p_minX;
			p_Curve.m_max.x = p_maxX;
			p_Curve.m_min.y = p_minY;
			p_Curve.m_max.y = p_maxY;
		}

		/// Updates this actor's balance.
		public void UpdateBalance(CharacterDataProvider p_dataProvider)
		{
			// Pass strength curves map pass distance (x) to strength (y), and ExecutePass
			// evaluates them with the distance to PassCandidate.
			SetCurveValues(ref PassStrengthCurve, p_dataProvider.GetStat(CharacterStat.MinPassingStrengthDistance),
				p_dataProvider.GetStat(CharacterStat.MaxPassingStrengthDistance), p_dataProvider.GetStat(CharacterStat.MinPassingStrength),
				p_dataProvider.GetStat(CharacterStat.MaxPassingStrength)
			);

			SetCurveValues(ref HighPassStrengthCurve, p_dataProvider.GetStat(CharacterStat.MinHighPassingStrengthDistance),
				p_dataProvider.GetStat(CharacterStat.MaxHighPassingStrengthDistance), p_dataProvider.GetStat(CharacterStat.MinHighPassingStrength),
				p_dataProvider.GetStat(CharacterStat.MaxHighPassingStrength)
			);

			SetCurveValues(ref HeadPassStrengthCurve, p_dataProvider.GetStat(CharacterStat.MinHeadPassingStrengthDistance),
				p_dataProvider.GetStat(CharacterStat.MaxHeadPassingStrengthDistance), p_dataProvider.GetStat(CharacterStat.MinHeadPassingStrength),
				p_dataProvider.GetStat(CharacterStat.MaxHeadPassingStrength)
			);

			// The shot strength and both shot angle curves share the shooting time range as x, so
			// one ShootCharge value drives all three.
			SetCurveValues(ref ShootStrengthCurve, p_dataProvider.GetStat(CharacterStat.MinShootingTime),
				p_dataProvider.GetStat(CharacterStat.MaxShootingTime), p_dataProvider.GetStat(CharacterStat.MinShootingStrength),
				p_dataProvider.GetStat(CharacterStat.MaxShootingStrength)
			);

			SetCurveValues(ref ShootVerticalAngleCurve, p_dataProvider.GetStat(CharacterStat.MinShootingTime),
				p_dataProvider.GetStat(CharacterStat.MaxShootingTime), p_dataProvider.GetStat(CharacterStat.MinChargeVerticalShootingAngle),
				p_dataProvider.GetStat(CharacterStat.MaxChargeVerticalShootingAngle)
			);

			SetCurveValues(ref ShootHorizontalAngleCurve, p_dataProvider.GetStat(CharacterStat.MinShootingTime),
				p_dataProvider.GetStat(CharacterStat.MaxShootingTime), p_dataProvider.GetStat(CharacterStat.MinChargeHorizontalShootingAngle),
				p_dataProvider.GetStat(CharacterStat.MaxChargeHorizontalShootingAngle)
			);

			SetCurveValues(ref ChipShotStrengthCurve, p_dataProvider.GetStat(CharacterStat.MinChipShotTime),
				p_dataProvider.GetStat(CharacterStat.MaxChipShotTime), p_dataProvider.GetStat(CharacterStat.MinChipShotStrength),
				p_dataProvider.GetStat(CharacterStat.MaxChipShotStrength)
			);

			// Uses the same distance range as the pass curve, but its y bounds come from this
			// component's own fields rather than from stats.
			SetCurveValues(ref AdvancedPassDistanceCurve, p_dataProvider.GetStat(CharacterStat.MinPassingStrengthDistance),
				p_dataProvider.GetStat(CharacterStat.MaxPassingStrengthDistance), MinAdvancedPassDistance, MaxAdvancedPassDistance
			);
		}

		/// Picks up a ball.
		public void PickupBall(bool p_force = false)
		{
			// A forced pickup skips CanPickBall and first cancels any ball action in progress.
			if (CanPickBall || p_force) {
				if (p_force && Actor.IsDoingBallAction) {
					Actor.CurrentAction = CharacterAction.None;
				}

				Ball.Instance.SetOwner(this, true, p_force);
			}
		}

		/// Gets the overall best pass target.
		private BallOwner GetPassTarget()
		{
			// Aims along the movement input, or along the facing direction when there is no input.
			Vector3 direction	= Actor.CharacterMovement.InputDirection;
			if (direction == Vector3.zero) {
				direction		= transform.forward;
			}
			else {
				direction.Normalize();
			}

			BallOwner result	= null;
			// The lowest score wins, so the search starts at infinity and stays null if no
			// candidate is valid.
			float avgFactor		= float.PositiveInfinity;
			m_characterList.Clear();
			CharacterManager.GetAllCharacters(m_characterList);
			for (int i = 0; i < m_characterList.Count; i++) {
				BallOwner ownerCandidate = m_characterList[i].BallOwner;
				if (!IsValidPassTarget(ownerCandidate)) {
					continue;
				}
				
				Vector3 lookAtVector		= (ownerCandidate.transform.position - transform.position).normalized;
				// With DirectionWeight 0.5, a target straight ahead (dot 1) scores 0.5 and one
				// directly behind (dot -1) scores 1.5.
				float directionAlignment	= Mathf.Lerp(1f, 1f - Vector3.Dot(lookAtVector, direction), DirectionWeight);
				// With DistanceWeight 1 this is simply the distance; for example, a target ahead
				// at 4 m scores 0.5*4=2 and beats one behind at 2 m, which scores 1.5*2=3.
				float distanceFactor		= Mathf.Lerp(1f, Vector3.Distance(transform.position, ownerCandidate.transform.position), DistanceWeight);
				float averageFactor			= directionAlignment * distanceFactor;

				// The comparison is strict, so on a tie the earlier character in the list is kept.
				if (averageFactor < avgFactor) {
					avgFactor				= averageFactor;
					result					= ownerCandidate;
				}
			}

			return result;
		}

		private bool IsValidPassTarget(BallOwner p_target)
		{
			// A valid target is a different, non-goalkeeper, unstunned teammate strictly closer
			// than MaxPassDistance.
			return (
				p_target != null
				&& p_target != this
				&& p_target.Team == Team
				&& !p_target.Actor.IsGoalKeeper
				&& !p_target.Actor.IsStunned
				&& Vector3.Distance(transform.position, p_target.transform.position) < MaxPassDistance
			);
		}

		/// Set the character to pass to OR leave it null to get automatically best target
		public void SetOrFindPassTarget(BallOwner p_target = null, bool p_force = false)
		{
			// With p_force set, both the automatic search and the validity check are skipped.
			if (!p_force) {
				if (p_target == null) {
					p_target = GetPassTarget();
				}

				if (!IsValidPassTarget(p_target)) {
					return;
				}
			}

			UpdateBalance(Actor.DataProvider);

			// A null target leaves the previous PassCandidate in place.
			if (p_target != null) {
				PassCandidate = p_target;
			}
		}

		public void PrepareBallAction()
		{
			Actor.PlayerAnimation.HandlePrepareBallAction();
		}

		/// Executes a ball action.
		public void ExecuteBallAction(CharacterAction p_action, bool p_networkForcePass = false, bool p_networkForcedHighPass = false)
		{
			// -1 means no override, because only a strength above zero replaces the curve value.
			ExecuteBallAction(p_action, -1f, p_networkForcePass, p_networkForcedHighPass);
		}

		/// Executes a ball action with a given shoot strength.
		public void ExecuteBallAction(CharacterAction p_action, float p_overrideShootStrength)
		{
			ExecuteBallAction(p_action, p_overrideShootStrength, false, false);
		}

		/// Executes a ball action with a given shoot strength.
		public void ExecuteBallAction(CharacterAction p_action, float p_overrideShootStrength, bool p_networkForcePass, bool p_networkForcedHighPass)
		{
			// Holds off this character's own picker for 0.5 s so the ball just released isn't
			// picked straight back up.
			BallPicker.SetCooldown(0.5f);
			// Set before branching because ExecuteShoot and ExecutePass pick their variant from
			// CurrentAction; any other action only gets stored here.
			Actor.CurrentAction = p_action;
			switch (p_action) {
				case CharacterAction.Shoot:
				case CharacterAction.HeadStrike:
				case CharacterAction.ChipShot:
					ExecuteShoot(p_overrideShootStrength);
					break;
				case CharacterAction.Pass:
				case CharacterAction.HeadPass:
					ExecutePass(p_networkForcePass, p_networkForcedHighPass);
					break;
			}
		}

		/// Executes a shoot.
		private void ExecuteShoot(float p_overrideShootStrength = -1f)
		{
			// The animation plays even when the character no longer has the ball.
			Actor.PlayerAnimation.HandleShootBall();

			if (!HasBall) {
				return;
			}

			UpdateBalance(Actor.DataProvider);

			bool isPerfectShot				= false; // Shoot with higher power
			bool isChipShot					= false;
			bool isHeadStrike				= false;
			float shootStrength				= 0.0f;
			float verticalAngle				= 0.0f;
			float horizontalAngle			= 0.0f;
			if (Actor.CurrentAction == CharacterAction.HeadStrike) {
				// A head strike ignores charge and has no horizontal spread or perfect shot
				// window.
				verticalAngle				= UnityEngine.Random.Range(MinHeadStrikeAngle, MaxHeadStrikeAngle);
				shootStrength				= Actor.DataProvider.GetStat(CharacterStat.HeadShootingStrength);
				isHeadStrike				= true;
			}
			else if (Actor.CurrentAction == CharacterAction.ChipShot) {
				verticalAngle				= Actor.DataProvider.GetStat(CharacterStat.ChipShotAngle);
				shootStrength				= ChipShotStrengthCurve.Evaluate(ShootCharge);
				isChipShot					= true;
			}
			else {
				float perfectShotStartTime	= Actor.DataProvider.GetStat(CharacterStat.PerfectShotStartTime);
				float perfectShotEndTime	= Actor.DataProvider.GetStat(CharacterStat.PerfectShotEndTime);
				DebugMessenger.Log($"{perfectShotStartTime} <= {ShootCharge} && {ShootCharge} <= {perfectShotEndTime}", this);
				// The window is inclusive at both ends.
				isPerfectShot				= (perfectShotStartTime <= ShootCharge && ShootCharge <= perfectShotEndTime);
				if (isPerfectShot) {
					Signals.Gameplay.OnPerfectShotStatus.Dispatch(this);
				}
				DebugMessenger.LogParams<BallOwner, bool>("isPerfectShot: {0}", this, isPerfectShot);

				verticalAngle				= ShootVerticalAngleCurve.Evaluate(ShootCharge);
				horizontalAngle				= ShootHorizontalAngleCurve.Evaluate(ShootCharge);
				// The curve value is only an upper bound; for example, a curve value of 8 with a
				// default angle of 5 gives a random angle from 5 to 13.
				verticalAngle				= UnityEngine.Random.Range(0f, verticalAngle);
				verticalAngle				+= Actor.DataProvider.GetStat(CharacterStat.DefaultVerticalShootingAngle);
				// The horizontal spread is symmetric around the facing direction.
				horizontalAngle				= UnityEngine.Random.Range(-horizontalAngle, horizontalAngle);
				shootStrength				= ShootStrengthCurve.Evaluate(ShootCharge);
				if (p_overrideShootStrength > 0f) {
					shootStrength			= p_overrideShootStrength;
				}
			}

			// Forward is turned by horizontalAngle about the character's up axis, then by
			// verticalAngle about its negative right axis, and is then scaled by strength.
			Vector3 force					= Quaternion.AngleAxis(verticalAngle, -transform.right) * Quaternion.AngleAxis(horizontalAngle, transform.up) * transform.forward * shootStrength;
			// The direction is captured before any bonus power is added, so the bonuses lengthen
			// the force without changing its aim.
			Vector3 unmodifiedDirection		= force.normalized;
			// Chip shots get no ExtraPower, only their curve strength.
			if (Actor.CurrentAction != CharacterAction.ChipShot) {
				force						+= unmodifiedDirection * Ball.Instance.ExtraPower;
			}
			if (isPerfectShot) {
				force						+= unmodifiedDirection * Ball.Instance.PerfectShotAdditionalPower;
			}
			Ball.Instance.Shoot(force, isPerfectShot, isChipShot, isHeadStrike);
			ShootCharge						= 0f;
		}

		/// Executes a pass.
		private void ExecutePass(bool p_networkForcePass = false, bool p_networkForcedHighPass = false)
		{
			Actor.PlayerAnimation.HandlePassBall();

			if (!HasBall) {
				// A forced pass first gives ownership to this character so that the pass can go
				// ahead.
				if (!p_networkForcePass) {
					return;
				}
				Ball.Instance.SetOwner(this, false, false);
			}

			UpdateBalance(Actor.DataProvider);

			bool isHighPass			= false; // Pass with higher power
			bool isPerfectPass		= false; // Pass with higher power
			// Requires PassCandidate to be set; the distance picks the strength from the
			// distance-keyed curves.
			float distance			= Vector3.Distance(transform.position, PassCandidate.transform.position);
			float horizontalOffset	= 0.0f;
			float strength			= 0.0f;
			float height			= 0.0f;
			// A head pass always uses PassHeight and is never high or perfect.
			if (Actor.CurrentAction == CharacterAction.HeadPass) {
				horizontalOffset	= UnityEngine.Random.Range(MinHeadPassAngle, MaxHeadPassAngle);
				strength			= HeadPassStrengthCurve.Evaluate(distance);
				height				= PassHeight;
			}
			else {
				float perfectPassStartTime	= Actor.DataProvider.GetStat(CharacterStat.PerfectPassStartTime);
				float perfectPassEndTime	= Actor.DataProvider.GetStat(CharacterStat.PerfectPassEndTime);
				float highPassStartPoint	= Actor.DataProvider.GetStat(CharacterStat.HighPassStartPoint);
				DebugMessenger.LogParams<BallOwner, float, float, float>("{0} <= {1} <= {2}", this, perfectPassStartTime, ShootCharge, perfectPassEndTime);
				isPerfectPass				= (perfectPassStartTime <= ShootCharge && ShootCharge <= perfectPassEndTime);

				if (isPerfectPass) {
					Signals.Gameplay.OnPerfectShotStatus.Dispatch(this);
				}
				DebugMessenger.LogParams<BallOwner, bool>("isPerfectPass: {0}", this, isPerfectPass);

				DebugMessenger.LogParams<BallOwner, string, string>(ShootCharge.ToString(), this, " >= ", highPassStartPoint.ToString());
				// A local character decides a high pass from its own charge; any other character
				// uses the flag it was given.
				isHighPass					= (Actor.IsLocal ? ShootCharge >= highPassStartPoint : p_networkForcedHighPass);
				DebugMessenger.LogParams<BallOwner, string>("isPassingHigh: {0}", this, isHighPass.ToString());

				horizontalOffset			= isHighPass ? HighPassAngle : PassAngle;
				strength					= (isHighPass ? HighPassStrengthCurve : PassStrengthCurve).Evaluate(distance);
				height						= isHighPass ? HighPassHeight : PassHeight;
			}

			Ball.Instance.Pass(this, PassCandidate, strength, horizontalOffset, height, isHighPass, isPerfectPass);
			OnPassBall.Dispatch(PassCandidate, isHighPass);
		}

		public static string GetOwnerName(BallOwner pOwner)
		{
			// Returns "null" for a missing owner, otherwise the team followed by the object name.
			return pOwner == null ? "null" : pOwner.Actor.Team + " " + pOwner.name;
		}
	}
}
