/*
 * Fills the sibling Text with the value TextLocalization gives for Key while the component is
 * enabled. Enabling registers Localize with TextLocalization and runs it once, disabling
 * unregisters it, and changing ForceUpperCase reruns it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text of Key in the Text beside it, again on every language change.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextLocalize : MonoBehaviour
{
    public string Key;

    [SerializeField]
    private bool m_forceUpperCase;

    public bool ForceUpperCase
    {
        get { return m_forceUpperCase; }
        set
        {
            if (m_forceUpperCase != value)
            {
                m_forceUpperCase = value;
                // Only a real change reruns Localize, so the shown text takes the new casing at
                // once.
                Localize();
            }
        }
    }

    private void OnEnable()
    {
        TextLocalization.SubscribeLocalization(Localize);
        Localize();
    }

    private void OnDisable()
    {
        TextLocalization.UnsubscribeLocalization(Localize);
    }

    public void Localize()
    {
        Text text = GetComponent<Text>();
        // An empty Key leaves the Text as it already is.
        if (text == null || string.IsNullOrEmpty(Key))
        {
            return;
        }
        string value = TextLocalization.Get(Key);
        text.text = m_forceUpperCase ? value.ToUpperInvariant() : value;
    }
}
