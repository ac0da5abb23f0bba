/*
 * Displays a charge bar for one team's charging player. When that team starts charging,
 * HandleStartCharging resets the fills, picks the shot or pass bar, and converts the sweet-spot
 * bounds into warmup-adjusted bar space. From then on, float updates from GameDataRepository drive
 * the fill and the star-charge gizmo. LateUpdate shows the bar once the adjusted charge rises
 * above zero and hides it when the charge drops back. Hide plays a golden or a plain exit
 * animation depending on whether the charge ended inside the sweet spot.
 */
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.Utilities;

using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  internal class ChargeBarComponent: WorldTransformAlignedComponent
  {
    public Image SweetSpotMin;
    /// <summary>
    /// Each sweet-spot marker maps a 0..1 factor linearly between its min and max fill values. With
    /// these defaults the lower marker's fill falls from 0.7 to 0.3 as the factor rises, while the
    /// upper marker's fill rises from 0.3 to 0.7.
    /// </summary>
    public float SweetSpotMinMinValue = 0.7f;
    public float SweetSpotMinMaxValue = 0.3f;

    public Image SweetSpotMax;
    public float SweetSpotMaxMinValue = 0.3f;
    public float SweetSpotMaxMaxValue = 0.7f;

    public Image ShootingChargeBar;
    public Image PassChargeBar;
    public Image StarBallChargeBar;

    public FollowCurvePosition ChargingMarkPosition;
    public FollowCurvePosition StarChargeMarkPosition;
    public GameObject StarChargeGizmo;

    public FieldSide Team = FieldSide.Left;

    /// <summary>
    /// Seconds at the start of a charge during which the bar stays empty. HandleStartCharging
    /// divides it by the charge's MaxChargeTime to get m_warmupAmount.
    /// </summary>
    public float WarmupTime = 0.2f;

    private Image _fillBG;

    private Animator m_animator;

    private float m_sweetSpotStart;
    private float m_sweetSpotEnd;
    private float m_chargeAmount;
    private bool m_visible;

    /// <summary>
    /// Warmup as a fraction of the whole charge; for example, 0.2 s of a 2 s charge gives 0.1. It
    /// is recomputed at every charge start and read by AdjustFactor.
    /// </summary>
    private float m_warmupAmount;

    private void Awake()
    {
      m_animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
      OnStartCharging.AddListener(HandleStartCharging);
      OnStopCharging.AddListener(HandleStopCharging);
      OnMatchSetupFinished.AddListener(HandleMatchSetupFinished);
      OnMatchEnded.AddListener(HandleMatchEnded);

      GameDataRepository.OnFloatUpdated.AddListener(HandleFloatUpdated);
    }

    void OnDisable()
    {
      OnStartCharging.RemoveListener(HandleStartCharging);
      OnStopCharging.RemoveListener(HandleStopCharging);
      OnMatchSetupFinished.RemoveListener(HandleMatchSetupFinished);
      OnMatchEnded.RemoveListener(HandleMatchEnded);

      GameDataRepository.OnFloatUpdated.RemoveListener(HandleFloatUpdated);
    }

    private void HandleMatchSetupFinished()
    {
      if(MatchController.GetTeamControl(Team) == TeamControl.AI)
      {
        // AI-controlled teams get half the warmup, so their bar starts filling sooner. The field
        // itself is scaled, so the new value stays for later charges.
        WarmupTime *= 0.5f;
      }
    }

    private void HandleMatchEnded()
    {
      Hide();
    }

    private float AdjustFactor(float p_factor)
    {
      // re-maps factor to accomodate for warmup time.
      // e.g: when warmup = 0.1, factor = 0.05, output = (0.05 - 0.1)/(1 - 0.1) = 0 (still charging)
      //      when warmup = 0.1, factor = 0.50, output = (0.50 - 0.1)/(1 - 0.1) = 0.44 (44% into the charge bar)
      //      when warmup = 0.1, factor = 1.00, output = (1.00 - 0.1)/(1 - 0.1) = 1 (fully charged)
      return Mathf.Clamp01((p_factor - m_warmupAmount)/(1.0f - m_warmupAmount));
    }
    protected override void LateUpdate()
    {
      base.LateUpdate();

      // Visibility follows the adjusted charge. While the raw charge is still inside the warmup,
      // the adjusted value is 0 and the bar stays hidden even though charging has begun.
      if(!m_visible && m_chargeAmount > 0.0f)
      {
        DebugMessenger.LogParams<ChargeBarComponent, float>("show because factor={0}", this, m_chargeAmount);
        Show();
      }
      else if(m_visible && m_chargeAmount <= 0.0f)
      {
        Hide();
      }
    }

    private void SelectChargeBar(ChargeType p_chargeType)
    {
      // The star gizmo is hidden at each new charge. HandleFloatUpdated turns it back on once the
      // star charge goes above zero.
      StarChargeGizmo.SetActive(false);
      // Only Shoot, ChipShot and Pass select a bar. For any other ChargeType, _fillBG keeps the
      // previous charge's bar (null before the first one) and SweetSpotMin keeps its current
      // state.
      switch(p_chargeType)
      {
        case ChargeType.Shoot:
        case ChargeType.ChipShot:
          _fillBG = ShootingChargeBar;
          SweetSpotMin.gameObject.SetActive(false);
          break;

        case ChargeType.Pass:
          _fillBG = PassChargeBar;
          // Only pass charges show the lower sweet-spot marker.
          SweetSpotMin.gameObject.SetActive(true);
          break;
      }
    }

    private void HandleStartCharging(BallOwner p_owner, ChargeBarData p_chargeData)
    {
      if(p_owner.Team == Team)
      {
        DebugMessenger.LogParams<ChargeBarComponent, float, float, FieldSide, string>("HandleStartCharging sweetStart={0} sweetEnd={1} myTeam={2} owner={3}",
                         this, p_chargeData.SweetSpotStart, p_chargeData.SweetSpotEnd, Team, p_owner.Actor.NameWithTeam);
        ShootingChargeBar.fillAmount = 0;
        PassChargeBar.fillAmount = 0;
        StarBallChargeBar.fillAmount = 0;

        SelectChargeBar(p_chargeData.ChargeType);

        // Example: WarmupTime 0.2 with MaxChargeTime 1 gives warmup 0.2, so a raw sweet spot of
        // 0.6..0.9 becomes (0.6-0.2)/0.8 = 0.5 up to (0.9-0.2)/0.8 = 0.875.
        m_warmupAmount = WarmupTime/p_chargeData.MaxChargeTime;
        m_sweetSpotStart = AdjustFactor(p_chargeData.SweetSpotStart);
        m_sweetSpotEnd = AdjustFactor(p_chargeData.SweetSpotEnd);

        // Continuing with the defaults: a start of 0.5 gives 0.5*(0.3-0.7)+0.7 = 0.5 for the lower
        // marker, and an end of 0.875 gives 0.875*(0.7-0.3)+0.3 = 0.65 for the upper marker.
        SweetSpotMin.fillAmount = (m_sweetSpotStart*(SweetSpotMinMaxValue - SweetSpotMinMinValue)) + SweetSpotMinMinValue;
        SweetSpotMax.fillAmount = (m_sweetSpotEnd*(SweetSpotMaxMaxValue - SweetSpotMaxMinValue)) + SweetSpotMaxMinValue;
        WorldTarget = p_owner.transform;
      }
    }

    private void HandleStopCharging(BallOwner p_owner)
    {
      if(p_owner.Team == Team)
      {
        Hide();
      }
    }

    private void Show()
    {
      m_animator.SetTrigger("In");
      m_visible = true;
    }

    private void Hide()
    {
      // The early return stops a second Hide, such as stop-charging followed by match end, from
      // firing another exit trigger.
      if(!m_visible)
      {
        return;
      }

      DebugMessenger.LogParams<ChargeBarComponent, float, float, float, FieldSide>("{3} {0} < {1} < {2}", this, m_sweetSpotStart, m_chargeAmount, m_sweetSpotEnd, Team);
      // The bounds are exclusive and are compared in adjusted space, which is the same space
      // m_chargeAmount is stored in.
      if(m_chargeAmount > m_sweetSpotStart && m_chargeAmount < m_sweetSpotEnd)
      {
        m_animator.SetTrigger("Out-Golden");
      }
      else
      {
        m_animator.SetTrigger("Out-Simple");            
      }
      m_visible = false;
      // Zeroing the charge keeps LateUpdate from showing the bar again right away. It can only
      // reappear after a new float update raises the charge above zero.
      m_chargeAmount = 0f;
    }

    private void HandleFloatUpdated(GameDataType p_key, float p_value)
    {
      // The left side listens to the Player1 keys and the right side to the Player2 keys.
      GameDataType chargeKey = (GameDataType)(Team == FieldSide.Left ? GameDataType.ShootChargeAmountPlayer1 : GameDataType.ShootChargeAmountPlayer2);
      GameDataType starChargeKey = (GameDataType)(Team == FieldSide.Left ? GameDataType.MaxChargeAmountPlayer1 : GameDataType.MaxChargeAmountPlayer2);

      if (chargeKey == p_key)
      {
        DebugMessenger.LogParams<ChargeBarComponent, float, float, float, FieldSide>("HandleFloatUpdated old(adj)={0} new(raw)={1} new(adj)={2} myTeam={3}",
          this, m_chargeAmount, p_value, AdjustFactor(p_value), Team);
        // The charge is stored adjusted, so show/hide, the fill and the sweet-spot test all work
        // on post-warmup values.
        m_chargeAmount = AdjustFactor(p_value);
        ChargingMarkPosition.Factor = m_chargeAmount;

        if (_fillBG != null)
        {
          _fillBG.fillAmount = m_chargeAmount;
        }
      }
      else if(starChargeKey == p_key)
      {
        DebugMessenger.LogParams<ChargeBarComponent, float, float, float, FieldSide>("HandleFloatUpdated old(adj)={0} new(raw)={1} new(adj)={2} myTeam={3}",
          this, m_chargeAmount, p_value, AdjustFactor(p_value), Team);

        // The gizmo is only switched on here. It is switched off again by SelectChargeBar at the
        // next charge start.
        if(p_value > 0.0f && !StarChargeGizmo.activeSelf)
        {
          StarChargeGizmo.SetActive(true);
        }

        // The star charge uses the raw value, without the warmup adjustment applied to the normal
        // charge.
        StarChargeMarkPosition.Factor = p_value;
        StarBallChargeBar.fillAmount = p_value;
      }
    }
  }
}
