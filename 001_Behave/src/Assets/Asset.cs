using System;

namespace Behave.Assets {
	/// <summary>
	/// Behavior tree asset that is part of a library.
	/// </summary>
	[Serializable]
	abstract class Asset {
		#region Constructors
		internal Asset() {
		}
		#endregion Constructors
		#region Properties

		/// IsDirty defines whether the asset has been changed since the last save. Setting it to true
		/// notifies the bound editor data, if any.
		public virtual bool IsDirty {
			// Setting false only clears the flag; only a true value notifies the editor data.
			get { return m_IsDirty; }
			set {
				m_IsDirty = value;
				if (value && m_EditorData != null)
					m_EditorData.OnChange (this);
			}
		}
		/// <summary>
		/// Gets or sets the optional editor data bound to this asset.
		/// </summary>
		/// <value>The editor data.</value>
		public IEditorData EditorData { get { return m_EditorData; } set { m_EditorData = value; } }

		/// SerializationID defines the id of the asset.
		/// 
		/// Important Note: The value isn't persisted in the asset files.
		public virtual string SerializationID { get; set; }
		#endregion Properties
		#region Fields
		/// <summary>
		/// Both fields are excluded from binary serialization, so the dirty state and editor
		/// binding are lost across a save.
		/// </summary>
		[System.NonSerialized] private bool m_IsDirty;
		[System.NonSerialized] private IEditorData m_EditorData;
		#endregion Fields
	}
}
