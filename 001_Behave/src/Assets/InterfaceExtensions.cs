/*
 * Turns debugger messages into bytes and fills tree and collection messages from runtime state.
 * GetBytes wraps any message that is not already a MessageContainer, so the serialized output
 * always carries a container. Each Initialize overload copies fields into the message it was
 * called on and returns that same message.
 */
using System.IO;
using Behave.Debugger;
using Behave.Runtime;

namespace Behave.Assets
{
	/// <summary>
	/// Extension methods for marshalling API classes to and from a protocol over Stream.
	/// </summary>
	internal static class InterfaceExtensions
	{
		public static byte[] GetBytes(this ProtocolMessage message)
		{
			// A bare message is wrapped first and then passed back through this method, so only a
			// container reaches the serializer.
			if(message is MessageContainer)
				using(MemoryStream ms = new MemoryStream())
				{
					new Serializer().Serialize(ms,message);
					return ms.ToArray();
				}
			else
				return GetBytes(MessageContainer.Create(message));
		}

		public static UpdateTree Initialize(this UpdateTree message, int treeID, Behave.Runtime.Tree tree)
		{
			message.ID = treeID;
			message.ActiveComponentID = tree.ActiveComponent;
			message.Plugged = tree.Plugged;
			Behave.Runtime.Tree subTree = tree.ActiveReferenceTree;
			// Recursing once per nested active reference tree builds a chain of SubtreeUpdate
			// messages, one level per subtree.
			if(subTree != null)
				message.SubtreeUpdate = Initialize(new UpdateTree(),subTree.ID,subTree);
			return message;
		}

		public static AddTree Initialize(this AddTree message, int id, Behave.Runtime.Tree tree)
		{
			message.ID = id;
			message.Name = tree.ToString();
			message.AssetData = tree.AssetData;
			message.LibraryActionNames = tree.LibraryActionNames;
			return message;
		}

		public static UpdateCollection Initialize(this UpdateCollection message, int collectionID, IDebugCollection collection)
		{
			message.ID = collectionID;
			message.RecordIDs = new int[collection.RecordIDs.Length];
			message.RecordValues = new float[collection.RecordIDs.Length];
			for (int i = 0; i < collection.RecordIDs.Length; i++)
			{
				message.RecordIDs[i] = collection.RecordIDs[i];
				// Looking up each value by its record ID keeps RecordValues[i] paired with
				// RecordIDs[i].
				message.RecordValues[i] = collection.Get(message.RecordIDs[i]);
			}
			return message;
		}

		public static AddCollection Initialize(this AddCollection message, int collectionID, IDebugCollection collection)
		{
			message.ID = collectionID;
			message.Name = collection.Name;
			message.AssetData = collection.AssetData;
			message.RecordIDs = collection.RecordIDs;
			message.RecordNames = collection.RecordNames;
			return message;
		}
	}
}
