/*
 * Shows or hides TargetObject to match the language selected in TextLocalization. Awake records
 * the target's authored active state as a default. OnEnable subscribes OnLocalize to language
 * changes and applies it at once, and OnDisable unsubscribes, so the target follows language
 * changes only while this component is enabled. OnLocalize decides from two language lists, and
 * Localize lets other code run the same check on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateLocalize : MonoBehaviour {

    //---------------------------------------------------
    public GameObject TargetObject;

    //---------------------------------------------------
    bool m_defaultStateIsActive;

    //---------------------------------------------------
    void Awake()
    {
        // Read in Awake, before OnEnable first calls OnLocalize, so the default is the state the
        // target had before any language rule touched it.
        m_defaultStateIsActive = TargetObject.activeSelf;
    }

    //---------------------------------------------------
    public List<string> ActivateForLanguages = new List<string>();

    //---------------------------------------------------
    public List<string> DeactivateForLanguages = new List<string>();

    //---------------------------------------------------
    void OnEnable()
    {
        TextLocalization.SubscribeLocalization(OnLocalize);
        OnLocalize();
    }

    //---------------------------------------------------
    void OnDisable()
    {
        TextLocalization.UnsubscribeLocalization(OnLocalize);
    }

    //---------------------------------------------------
    void OnLocalize()
    {
        bool specific = false;
        bool shouldBeActive = false;

        // A non-empty activate list wins outright, and the deactivate list is then never read.
        // With Activate {French}, Deactivate {German} and German selected, nothing matches and the
        // default state applies.
        if (ActivateForLanguages.Count > 0)
        {
            for (int i = 0; i < ActivateForLanguages.Count; i++)
            {
                if (ActivateForLanguages[i].Equals(TextLocalization.SelectedLanguage,
                    System.StringComparison.OrdinalIgnoreCase))
                {
                    specific = true;
                    shouldBeActive = true;
                    break;
                }
            }
        }
        else if (DeactivateForLanguages.Count > 0)
        {
            for (int i = 0; i < DeactivateForLanguages.Count; i++)
            {
                if (DeactivateForLanguages[i].Equals(TextLocalization.SelectedLanguage,
                    System.StringComparison.OrdinalIgnoreCase))
                {
                    specific = true;
                    shouldBeActive = false;
                    break;
                }
            }
        }

        if (specific)
        {
            TargetObject.SetActive(shouldBeActive);
        }
        else
        {
            TargetObject.SetActive(m_defaultStateIsActive);
        }
    }

    //---------------------------------------------------
    /// <summary>
    /// Refresh the object's condition. You should call this method whenever you directly or
    /// indirectly change the text language.
    /// </summary>
    public void Localize()
    {
        OnLocalize();
    }
}
