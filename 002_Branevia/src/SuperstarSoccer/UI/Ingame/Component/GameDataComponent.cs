/*
 * Mirrors one GameDataRepository entry, chosen by DataType, onto whichever Text, Slider, filled
 * Image and FollowCurvePosition sit on the same GameObject. OnEnable subscribes to int, float and
 * string updates and replays the last value stored for the key, so the display is current straight
 * away. A float update sets a target: Update eases toward it when interpolation is on, and it is
 * applied at once when interpolation is off. Int updates skip interpolation, and strings reach
 * only the text. Numbers are shown either through TextFormat or, with DisplayAsTime, as minutes
 * and seconds.
 */
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.Utilities;

using System;

using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  internal class GameDataComponent: MonoBehaviour
  {
    public GameDataType DataType;
    /// <summary>
    /// A numeric format such as "0.0". Awake wraps it into a composite "{0:...}" string; an empty
    /// value means plain ToString.
    /// </summary>
    public string TextFormat = "0";
    public bool DisplayAsTime;
    public InterpolationTypes InterpolationType;
    public float InterpolationSpeed = 1;

    /// <summary>
    /// Remaps float values before they reach the slider, fill and curve factor. The text then shows
    /// the remapped value too.
    /// </summary>
    public AnimationCurve SliderCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private Image m_filledSprite;
    private Slider m_slider;
    private Text m_text;
    private FollowCurvePosition m_followCurve;

    private string m_actualTextFormat;

    private float m_currentValue;
    private float m_currentTarget;

    private bool m_firstTime = true;
    private int m_lastSecondsValue = -1;

    private void Awake()
    {
      m_text = GetComponent<Text>();
      m_slider = GetComponent<Slider>();
      m_filledSprite = GetComponent<Image>();
      if(m_filledSprite != null && m_filledSprite.type != Image.Type.Filled)
      {
        // Only a filled Image receives fill updates; an image of any other type is ignored.
        m_filledSprite = null;
      }
      m_followCurve = GetComponent<FollowCurvePosition>();

      if(!string.IsNullOrEmpty(TextFormat))
      {
        m_actualTextFormat = "{0:" + TextFormat + "}";
      }
    }

    void OnEnable()
    {
      GameDataRepository.OnIntUpdated.AddListener(HandleIntUpdated);
      GameDataRepository.OnFloatUpdated.AddListener(HandleFloatUpdated);
      GameDataRepository.OnStringUpdated.AddListener(HandleStringUpdated);

      m_lastSecondsValue = -1; // initialize to something out-of-range to avoid avoid early-out on SetAsTime()

      // Only the type of the last value set for this key is replayed. For any other returned type
      // nothing is replayed, and the display waits for the next update.
      var dataType = GameDataRepository.GetLastValueTypeSet(DataType);
      switch(dataType)
      {
        case GameDataRepository.GameDataValueType.Int:
          HandleIntUpdated(DataType, GameDataRepository.GetInt(DataType));
          break;

        case GameDataRepository.GameDataValueType.Float:
          HandleFloatUpdated(DataType, GameDataRepository.GetFloat(DataType));
          break;

        case GameDataRepository.GameDataValueType.String:
          HandleStringUpdated(DataType, GameDataRepository.GetString(DataType));
          break;
      }
    }

    void OnDisable()
    {
      GameDataRepository.OnIntUpdated.RemoveListener(HandleIntUpdated);
      GameDataRepository.OnFloatUpdated.RemoveListener(HandleFloatUpdated);
      GameDataRepository.OnStringUpdated.RemoveListener(HandleStringUpdated);
    }

    private void Update()
    {
      if(InterpolationType != InterpolationTypes.None)
      {
        UpdateValue();
      }
    }

    private void UpdateValue()
    {
      // The very first update after creation jumps straight to the target, so the display does not
      // animate up from zero.
      if(m_firstTime)
      {
        m_firstTime = false;
        m_currentValue = m_currentTarget;
      }
      else
      {
        switch(InterpolationType)
        {
          case InterpolationTypes.Linear:
            // Linear moves at most InterpolationSpeed units per second; for example, speed 10
            // closes a 100-point gap in 10 seconds.
            m_currentValue = Mathf.MoveTowards(m_currentValue, m_currentTarget, InterpolationSpeed*Time.deltaTime);
            break;

          case InterpolationTypes.Exponential:
            // Exponential closes the fraction InterpolationSpeed*deltaTime of the remaining gap
            // each frame, so it slows near the target. At speed 5 and 60 fps that is about 8% per
            // frame.
            m_currentValue = Mathf.Lerp(m_currentValue, m_currentTarget, InterpolationSpeed*Time.deltaTime);
            break;

          default:
            m_currentValue = m_currentTarget;
            break;
        }
      }

      SetValue(m_currentValue);
    }

    private void HandleIntUpdated(GameDataType p_key, int p_value)
    {
      if(p_key == DataType)
      {
        if(DisplayAsTime)
        {
          // Integer values bypass interpolation, the slider curve and m_currentValue entirely.
          SetAsTime(p_value);
        }
        else
        {
          SetAsNumber(p_value);
        }
      }
    }

    private void HandleFloatUpdated(GameDataType p_key, float p_value)
    {
      if(p_key == DataType)
      {
        m_currentTarget = p_value;
        if(InterpolationType == InterpolationTypes.None)
        {
          UpdateValue();
        }
      }
    }

    private void HandleStringUpdated(GameDataType p_key, string p_value)
    {
      if(p_key == DataType)
      {
        SetAsText(p_value);
      }
    }

    private void SetValue(float p_value)
    {
      if(DisplayAsTime)
      {
        // Interpolated seconds are floored, so 59.7 shows 0:59.
        SetAsTime(Mathf.FloorToInt(p_value));
      }
      else
      {
        SetAsNumber(p_value);
      }
    }

    private void SetAsTime(int p_seconds)
    {
      // Unchanged seconds are skipped, so the label is not reformatted every frame during
      // interpolation.
      if(p_seconds != m_lastSecondsValue)
      {
        m_lastSecondsValue = p_seconds;

        // Example: 125 seconds gives 2:05. Minutes are never wrapped into hours, so 3725 shows
        // 62:05.
        int seconds = p_seconds%60;
        int minutes = p_seconds/60;

        // A string argument resolves to the generic SetAsNumber, so the time text skips the curve,
        // slider and fill. A numeric TextFormat has no effect on a string.
        SetAsNumber(string.Format("{0}:{1:00}", minutes, seconds));
      }
    }

    private void SetAsNumber(float p_value)
    {
      if(SliderCurve != null)
      {
        p_value = SliderCurve.Evaluate(p_value);
      }

      if(m_slider != null)
      {
        m_slider.value = p_value;
      }

      if(m_filledSprite != null)
      {
        m_filledSprite.fillAmount = p_value;
      }

      if(m_followCurve != null)
      {
        m_followCurve.Factor = p_value;
      }

      // The explicit <float> selects the generic overload. Without it, the call would resolve back
      // to this method and recurse.
      SetAsNumber<float>(p_value);
    }

    private void SetAsNumber<T>(T p_value)
    {
      if(m_text != null)
      {
        if(string.IsNullOrEmpty(m_actualTextFormat))
        {
          m_text.text = p_value.ToString();
        }
        else
        {
          m_text.text = string.Format(m_actualTextFormat, p_value);
        }
      }
    }

    private void SetAsText<T>(T p_value)
    {
      if(m_text != null)
      {
        m_text.text = p_value.ToString();
      }
    }

    public enum InterpolationTypes
    {
      None,
      Linear,
      Exponential
    }
  }
}
