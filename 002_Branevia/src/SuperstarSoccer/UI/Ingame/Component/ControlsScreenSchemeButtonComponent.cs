/*
 * A selectable button for one input scheme. SetupButton stores the config and localizes the label.
 * A click broadcasts that config on the static OnInputSchemeButtonClick signal, so one listener
 * serves every button. HighlightButton sets the animator's "Selected" bool, but while the object
 * is inactive it stores the request for OnEnable to apply once.
 */
using Branevia.SuperstarSoccer.Input;

using strange.extensions.signal.impl;

using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  public class ControlsScreenSchemeButtonComponent: MonoBehaviour, IPointerClickHandler
  {
    public Text InputLabel;
    public TextLocalize LabelLocalizer;
    
    public static Signal<InputSchemeConfig> OnInputSchemeButtonClick = new Signal<InputSchemeConfig>();

    [NonSerialized]
    public InputSchemeConfig Config;

    private Animator m_animatorCache;
    private OnEnableConfig m_enableConfig;

    private Animator m_animator
    {
      // The Animator is looked up on first use and cached after that.
      get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
    }

    void OnEnable()
    {
      if(m_enableConfig.RequiresInitialization)
      {
        m_enableConfig.RequiresInitialization = false;
        HighlightButton(m_enableConfig.DoHighlight);
      }
    }

    public void SetupButton(InputSchemeConfig p_config, string p_nameKey)
    {
      Config = p_config;
      InputLabel.text = TextLocalization.Get(p_nameKey);

      // The localizer gets the same key as the text just set, so both agree.
      LabelLocalizer.Key = p_nameKey;
    }

    public void HighlightButton(bool p_highlight)
    {
      // While inactive, only the latest highlight request is kept, because each call overwrites
      // the stored flag. OnEnable replays it once and then clears RequiresInitialization.
      if(!gameObject.activeInHierarchy)
      {
        m_enableConfig.RequiresInitialization = true;
        m_enableConfig.DoHighlight = p_highlight;
      }
      else
      {
        m_animator.SetBool("Selected", p_highlight);
      }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      OnInputSchemeButtonClick.Dispatch(Config);
    }

    private struct OnEnableConfig
    {
      public bool DoHighlight;
      public bool RequiresInitialization;
    }
  }
}
