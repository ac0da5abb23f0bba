/*
 * Reads a Library from a protobuf stream and writes a MessageContainer to one, as part of the
 * Serializer type model. Read loops over field headers and handles each known field number in its
 * own case. It creates the Library lazily and registers it with the reader. Repeated fields are
 * appended to existing lists, and nested messages go through other Read overloads. Write checks
 * the exact runtime type and encodes the message kind as an integer. It then emits each non-null
 * payload as a length-delimited sub-message through other Write overloads, and finishes with
 * extension data.
 */
using System;
using System.Collections.Generic;
namespace Behave.Debugger
{
	internal sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
	{
		/// <summary>
		/// Fills a Library from a protobuf stream. A non-null instance is updated in place, and its
		/// lists are appended to rather than replaced. If instance is null, a new Library is created
		/// only when it is first needed. OnDeserialized always runs before the result is returned,
		/// even on an empty stream.
		/// </summary>
		private static global::Behave.Assets.Library Read(global::Behave.Assets.Library instance, global::ProtoBuf.ProtoReader reader)
		{
			int num;
			// ReadFieldHeader returns 0 at the end of the stream or the current sub-message, which
			// ends the loop. Each positive value is a field number for the switch. Numbers without
			// a case fall through to the skip code below the switch.
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				switch (num)
				{
				// Field 1 holds the Trees. The header is already consumed, so the do/while reads
				// one element first. TryReadFieldHeader then consumes the next header only if it
				// carries the same field number, so a run of consecutive elements is read in one
				// pass. A later, separate run re-enters this case and appends to the same list.
				case 1:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						// NoteObject registers the new Library with the reader so that later
						// back-references in the stream can resolve to it. It has to happen before
						// any nested object is read.
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var trees = instance.m_Trees;
					// The list is held as object so the comparison below is by reference. That
					// tells whether a fresh list had to be made for a null field.
					var originalTrees = (object)trees;
					var treeList = (trees ?? new List<global::Behave.Assets.Tree>());
					int fieldNumber2 = reader.FieldNumber;
					do
					{
						// A null existing value means every element is built new. AsReference lets
						// one Tree that occurs several times in the graph come back as a single
						// shared instance. UseConstructor has new instances built through the
						// type's constructor.
						treeList.Add((global::Behave.Assets.Tree)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 52, typeof(global::Behave.Assets.Tree), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
					}
					while (reader.TryReadFieldHeader(fieldNumber2));
					// The field is assigned only when the list was newly created. For example, if
					// m_Trees was null, a new list is filled and stored. If m_Trees already
					// existed, its items were appended in place and nothing is stored.
					System.Collections.Generic.List<global::Behave.Assets.Tree> newTrees = (originalTrees != treeList) ? treeList : null;
					if (newTrees == null)
						continue;
					instance.m_Trees = newTrees;
					continue;
				}
				// Field 2 holds the agent blueprints and follows the same read, append and
				// assign-if-new pattern as the trees.
				case 2:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var blueprints = instance.m_AgentBlueprints;
					var originalBlueprints = (object)blueprints;
					var blueprintList = (blueprints ?? new List<global::Behave.Assets.AgentBlueprint>());
					int fieldNumber3 = reader.FieldNumber;
					do
					{
						blueprintList.Add((global::Behave.Assets.AgentBlueprint)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 29, typeof(global::Behave.Assets.AgentBlueprint), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
					}
					while (reader.TryReadFieldHeader(fieldNumber3));
					System.Collections.Generic.List<global::Behave.Assets.AgentBlueprint> newBlueprints = (originalBlueprints != blueprintList) ? blueprintList : null;
					if (newBlueprints == null)
						continue;
					instance.m_AgentBlueprints = newBlueprints;
					continue;
				}
				// Field 3 is a repeated string read with ReadString. Duplicates are kept, and
				// values are appended after any strings the list already holds.
				case 3:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var actions = instance.m_MandatoryActions;
					var originalActions = (object)actions;
					var actionList = (actions ?? new List<string>());
					int fieldNumber4 = reader.FieldNumber;
					do
					{
						actionList.Add(reader.ReadString());
					}
					while (reader.TryReadFieldHeader(fieldNumber4));
					System.Collections.Generic.List<string> newActions = (originalActions != actionList) ? actionList : null;
					if (newActions == null)
						continue;
					instance.m_MandatoryActions = newActions;
					continue;
				}
				// Field 4 is a repeated string handled exactly like field 3, but it fills the
				// mandatory contexts list.
				case 4:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var contexts = instance.m_MandatoryContexts;
					var originalContexts = (object)contexts;
					var contextList = (contexts ?? new List<string>());
					int fieldNumber5 = reader.FieldNumber;
					do
					{
						contextList.Add(reader.ReadString());
					}
					while (reader.TryReadFieldHeader(fieldNumber5));
					System.Collections.Generic.List<string> newContexts = (originalContexts != contextList) ? contextList : null;
					if (newContexts == null)
						continue;
					instance.m_MandatoryContexts = newContexts;
					continue;
				}
				// Field 5 is a single nested message, not a repeated one.
				case 5:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var settings = instance.m_DebuggerSettings;
					// StartSubItem limits the reader to this field's length prefix, so the nested
					// Read stops at the sub-message end. EndSubItem must be paired with it to
					// restore the outer position.
					var token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// The current settings are passed in so the DebuggerSettings overload can
					// update them. If it returns null, the existing field stays unchanged.
					var readSettings = Read(settings, reader);
					global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
					global::Behave.Assets.DebuggerSettings debuggerSettings = readSettings;
					if (debuggerSettings == null)
						continue;
					instance.m_DebuggerSettings = debuggerSettings;
					continue;
				}
				// Field 6 holds the Records, read with the same reference-tracking options as the
				// trees and blueprints.
				case 6:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var records = instance.m_Records;
					var originalRecords = (object)records;
					var recordList = (records ?? new List<global::Behave.Assets.Record>());
					int fieldNumber6 = reader.FieldNumber;
					do
					{
						recordList.Add((global::Behave.Assets.Record)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
					}
					while (reader.TryReadFieldHeader(fieldNumber6));
					System.Collections.Generic.List<global::Behave.Assets.Record> newRecords = (originalRecords != recordList) ? recordList : null;
					if (newRecords == null)
						continue;
					instance.m_Records = newRecords;
					continue;
				}
				// Field 7 holds the Collections, which follow the same append and assign-if-new
				// pattern.
				case 7:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					var collections = instance.m_Collections;
					var originalCollections = (object)collections;
					var collectionList = (collections ?? new List<global::Behave.Assets.Collection>());
					int fieldNumber7 = reader.FieldNumber;
					do
					{
						collectionList.Add((global::Behave.Assets.Collection)global::ProtoBuf.BclHelpers.ReadNetObject(null, reader, 31, typeof(global::Behave.Assets.Collection), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor));
					}
					while (reader.TryReadFieldHeader(fieldNumber7));
					System.Collections.Generic.List<global::Behave.Assets.Collection> newCollections = (originalCollections != collectionList) ? collectionList : null;
					if (newCollections == null)
						continue;
					instance.m_Collections = newCollections;
					continue;
				}
				// Field 8 is a single Record rather than a list.
				case 8:
				{
					if (instance == null)
					{
						var created = (instance = new global::Behave.Assets.Library());
						global::ProtoBuf.ProtoReader.NoteObject(created, reader);
					}
					// The current m_NullRecord is passed as the existing value so the read can
					// reuse it. A non-null result replaces the field, and a null result leaves it
					// as it was.
					var readRecord = (global::Behave.Assets.Record)global::ProtoBuf.BclHelpers.ReadNetObject(instance.m_NullRecord, reader, 36, typeof(global::Behave.Assets.Record), global::ProtoBuf.BclHelpers.NetObjectOptions.AsReference | global::ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor);
					global::Behave.Assets.Record nullRecord = readRecord;
					if (nullRecord == null)
						continue;
					instance.m_NullRecord = nullRecord;
					continue;
				}
				}
				// An unrecognized field still causes the Library to be created, so the result is
				// non-null even when no known field appears.
				if (instance == null)
				{
					var created = (instance = new global::Behave.Assets.Library());
					global::ProtoBuf.ProtoReader.NoteObject(created, reader);
				}
				// SkipField discards the unknown payload according to its wire type, which keeps
				// the reader aligned for the next header.
				reader.SkipField();
			}
			// This covers an empty stream or sub-message, where the loop never ran and no instance
			// exists yet.
			if (instance == null)
			{
				var created = (instance = new global::Behave.Assets.Library());
				global::ProtoBuf.ProtoReader.NoteObject(created, reader);
			}
			// OnDeserialized runs only after every field has been read, so it sees the fully
			// merged lists and settings.
			instance.OnDeserialized();
			return instance;
		}
		/// <summary>
		/// Serializes a MessageContainer. Field 1, the message kind, is written unconditionally,
		/// followed by the optional payload fields in a fixed order.
		/// </summary>
		private static void Write(global::Behave.Assets.MessageContainer instance, global::ProtoBuf.ProtoWriter writer)
		{
			// Only the exact MessageContainer type is accepted. A subclass is rejected through
			// ThrowUnexpectedSubtype, because its extra members would not be written here.
			if (instance.GetType() != typeof(global::Behave.Assets.MessageContainer))
			{
				global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Behave.Assets.MessageContainer), instance.GetType());
			}
			var type = instance.Type;
			// The header uses the Variant wire type because the kind is written as a plain integer
			// below.
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::Behave.Assets.MessageType value = type;
			// Each enum member is mapped to an explicit wire integer, so the written value does
			// not depend on the enum's underlying numbers. For example, UpdateTree writes 6 and
			// Ping writes 20. Any value outside these cases reaches ThrowEnumException.
			switch (value)
			{
			case global::Behave.Assets.MessageType.BroadcastAvailable:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(0, writer);
				break;
			}
			case global::Behave.Assets.MessageType.InitialStateEnd:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(1, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddAgent:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(2, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddTree:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(3, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddAgentTrees:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(4, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddCollection:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(5, writer);
				break;
			}
			case global::Behave.Assets.MessageType.UpdateTree:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(6, writer);
				break;
			}
			case global::Behave.Assets.MessageType.UpdateCollection:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(7, writer);
				break;
			}
			case global::Behave.Assets.MessageType.SetTreePlugged:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(8, writer);
				break;
			}
			case global::Behave.Assets.MessageType.TickTree:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(9, writer);
				break;
			}
			case global::Behave.Assets.MessageType.ResetTree:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(10, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddOverride:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(11, writer);
				break;
			}
			case global::Behave.Assets.MessageType.RemoveOverride:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(12, writer);
				break;
			}
			case global::Behave.Assets.MessageType.UpdateOverride:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(13, writer);
				break;
			}
			case global::Behave.Assets.MessageType.RemoveTree:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(14, writer);
				break;
			}
			case global::Behave.Assets.MessageType.RemoveAgent:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(15, writer);
				break;
			}
			case global::Behave.Assets.MessageType.RemoveCollection:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(16, writer);
				break;
			}
			case global::Behave.Assets.MessageType.AddBreakPoint:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(17, writer);
				break;
			}
			case global::Behave.Assets.MessageType.RemoveBreakPoint:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(18, writer);
				break;
			}
			case global::Behave.Assets.MessageType.UpdateBreakPoint:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(19, writer);
				break;
			}
			case global::Behave.Assets.MessageType.Ping:
			{
				global::ProtoBuf.ProtoWriter.WriteInt32(20, writer);
				break;
			}
			default:
			{
				global::ProtoBuf.ProtoWriter.ThrowEnumException(writer, value);
				break;
			}
			}
			global::Behave.Assets.BroadcastAvailable broadcastAvailable = instance.BroadcastAvailable;
			// One token variable is reused by every block. Each StartSubItem must be closed by its
			// EndSubItem before the next payload begins.
			global::ProtoBuf.SubItemToken token;
			// Payloads are optional, so a null property writes nothing for its field. No check
			// ties the written payloads to the Type value, and more than one can be emitted if
			// several are set.
			if (broadcastAvailable != null)
			{
				// WireType.String marks a length-delimited field. StartSubItem reserves the length
				// prefix, and EndSubItem fills it in once the nested Write has finished.
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(broadcastAvailable, writer);
				Write(broadcastAvailable, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.InitialStateEnd initialStateEnd = instance.InitialStateEnd;
			if (initialStateEnd != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(initialStateEnd, writer);
				Write(initialStateEnd, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.AddAgent addAgent = instance.AddAgent;
			if (addAgent != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addAgent, writer);
				Write(addAgent, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.AddTree addTree = instance.AddTree;
			if (addTree != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addTree, writer);
				Write(addTree, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.AddAgentTrees addAgentTrees = instance.AddAgentTrees;
			if (addAgentTrees != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addAgentTrees, writer);
				Write(addAgentTrees, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.UpdateTree updateTree = instance.UpdateTree;
			if (updateTree != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(updateTree, writer);
				Write(updateTree, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.SetTreePlugged setTreePlugged = instance.SetTreePlugged;
			if (setTreePlugged != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(setTreePlugged, writer);
				Write(setTreePlugged, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.TickTree tickTree = instance.TickTree;
			if (tickTree != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(tickTree, writer);
				Write(tickTree, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.ResetTree resetTree = instance.ResetTree;
			if (resetTree != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(resetTree, writer);
				Write(resetTree, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.AddOverride addOverride = instance.AddOverride;
			if (addOverride != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addOverride, writer);
				Write(addOverride, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.RemoveOverride removeOverride = instance.RemoveOverride;
			if (removeOverride != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(removeOverride, writer);
				Write(removeOverride, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.UpdateOverride updateOverride = instance.UpdateOverride;
			if (updateOverride != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(updateOverride, writer);
				Write(updateOverride, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.RemoveTree removeTree = instance.RemoveTree;
			if (removeTree != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(removeTree, writer);
				Write(removeTree, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.RemoveAgent removeAgent = instance.RemoveAgent;
			if (removeAgent != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(removeAgent, writer);
				Write(removeAgent, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// The break point payloads use fields 16 to 18, while their kind values written above
			// are 17 to 19. Field numbers and kind values are therefore separate numberings.
			global::Behave.Assets.AddBreakPoint addBreakPoint = instance.AddBreakPoint;
			if (addBreakPoint != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addBreakPoint, writer);
				Write(addBreakPoint, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.RemoveBreakPoint removeBreakPoint = instance.RemoveBreakPoint;
			if (removeBreakPoint != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(removeBreakPoint, writer);
				Write(removeBreakPoint, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.UpdateBreakPoint updateBreakPoint = instance.UpdateBreakPoint;
			if (updateBreakPoint != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(updateBreakPoint, writer);
				Write(updateBreakPoint, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// AddCollection is written as field 19 even though its kind value is 5.
			// UpdateCollection is field 20 against kind value 7, and RemoveCollection is field 21
			// against kind value 16. The payload field numbers do not follow the enum order.
			global::Behave.Assets.AddCollection addCollection = instance.AddCollection;
			if (addCollection != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(addCollection, writer);
				Write(addCollection, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.UpdateCollection updateCollection = instance.UpdateCollection;
			if (updateCollection != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(updateCollection, writer);
				Write(updateCollection, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			global::Behave.Assets.RemoveCollection removeCollection = instance.RemoveCollection;
			if (removeCollection != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(21, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(removeCollection, writer);
				Write(removeCollection, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// Ping comes last, as field 22, and its kind value is 20.
			global::Behave.Assets.Ping ping = instance.Ping;
			if (ping != null)
			{
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(22, global::ProtoBuf.WireType.String, writer);
				token = global::ProtoBuf.ProtoWriter.StartSubItem(ping, writer);
				Write(ping, writer);
				global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
			}
			// AppendExtensionData writes out any extension data held by the instance after all
			// known fields.
			global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, writer);
		}
	}
}
