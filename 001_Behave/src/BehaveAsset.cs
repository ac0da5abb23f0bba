/*
 * A Unity ScriptableObject that keeps an asset's bytes and text in serialized fields and exposes
 * them through IBehaveAsset. Instances are made through Create.
 */
using UnityEngine;
using Behave.Assets;

[System.Serializable]
internal class BehaveAsset : ScriptableObject, IBehaveAsset
{
    private BehaveAsset()
    {
    }

    #region Public

    public static BehaveAsset Create()
    {
        return ScriptableObject.CreateInstance<BehaveAsset>();
    }

    #endregion

    #region Implementation of IBehaveAsset

    /// <summary>
    /// The field is public, so Unity still serializes it. HideInInspector only keeps it out of the
    /// inspector.
    /// </summary>
    [HideInInspector]
    public byte[] data;

    public byte[] Data
    {
        get
        {
            return data;
        }
        set { data = value; }
    }

    [SerializeField]
    private string m_Text;

    public string Text
    {
        get { return m_Text; }
        set { m_Text = value; }
    }

    #endregion
}
