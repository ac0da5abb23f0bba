using UnityEngine;
using ProtoBuf;

namespace Behave.Assets
{
    // Interface to a tree or collection editors
    internal interface IEditorData
    {
        /// <summary>
        /// Called when an edited asset changes.
        /// </summary>
        void OnChange(Asset asset);
    }
}
