/*
 * Initializes TextLocalization from LocalizationAsset and selects DefaultLanguage, both on enable
 * and on inspector edits, in edit mode as well as play mode. A static flag limits this to once per
 * loaded domain. The flag is set only when an asset is assigned, so an instance without one leaves
 * the next instance free to initialize.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LocalizationManager : MonoBehaviour {

    //----------------------------------------------------
    static bool m_wasInitialized = false;

    //----------------------------------------------------
    public TextLocalizationFiles LocalizationAsset;

    //----------------------------------------------------
    public string DefaultLanguage = "English";

    //----------------------------------------------------
    void OnValidate()
    {
         OnValidate(false);
    }

    void OnValidate(bool p_force)
    {
        if (!m_wasInitialized || p_force)
        {
            if (LocalizationAsset != null)
            {
                m_wasInitialized = true;
                TextLocalization.Initialize(LocalizationAsset);
                TextLocalization.SelectLanguage(DefaultLanguage);
            }
        }
    }

    //----------------------------------------------------
    void OnEnable()
    {
        OnValidate();
    }

}
