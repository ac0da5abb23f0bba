/*
 * Maps asset and protocol-message types to integer keys, and turns a key back into the matching
 * typed read call for the ProtoBuf type model. The static constructor fills knownTypes once.
 * Deserialize switches on a key to call the Read overload for that type, and enum keys go through
 * boxed helpers that unbox the value or fall back to the enum's default. Several types share the
 * key of another entry, so they are read through that entry's case.
 */
using System;
using System.Collections.Generic;

namespace Behave.Debugger {
	sealed partial class Serializer: ProtoBuf.Meta.TypeModel {
		/// <summary>
		/// Receives a type's key and the existing value, if any, and returns whatever the chosen
		/// Read overload returns; a non-null value that is not of the case's type makes the cast
		/// throw.
		/// </summary>
		protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader reader) {
			switch (key) {
	// For keys 0 to 57 the value is cast to the type named in the case, and that cast chooses the
	// Read overload at compile time.
	case 0:
	return Read((Behave.Assets.Action)value, reader);
	case 1:
	return Read((Behave.Assets.Component)value, reader);
	case 2:
	return Read((Behave.Assets.Tester)value, reader);
	case 3:
	return Read((Behave.Assets.Reference)value, reader);
	case 4:
	return Read((Behave.Assets.Writer)value, reader);
	case 5:
	return Read((Behave.Assets.OutputComponent)value, reader);
	case 6:
	return Read((Behave.Assets.Parallel)value, reader);
	case 7:
	return Read((Behave.Assets.DecoratorComponent)value, reader);
	case 8:
	return Read((Behave.Assets.Interrupter)value, reader);
	case 9:
	return Read((Behave.Assets.Repeater)value, reader);
	case 10:
	return Read((Behave.Assets.Decorator)value, reader);
	case 11:
	return Read((Behave.Assets.Sequence)value, reader);
	case 12:
	return Read((Behave.Assets.Selector)value, reader);
	case 13:
	return Read((Behave.Assets.PrioritySelector)value, reader);
	case 14:
	return Read((Behave.Assets.CombineNode)value, reader);
	case 15:
	return Read((Behave.Assets.ConstantNode)value, reader);
	case 16:
	return Read((Behave.Assets.RecordNode)value, reader);
	case 17:
	return Read((Behave.Assets.GateNode)value, reader);
	case 18:
	return Read((Behave.Assets.OperatorNode)value, reader);
	case 19:
	return Read((Behave.Assets.Field)value, reader);
	case 20:
	return Read((Behave.Assets.UtilityGraph)value, reader);
	case 21:
	return Read((Behave.Assets.UtilityCurve)value, reader);
	// Key 22 reads through Node, the key that the table gives to Node and to the fourteen
	// component types from Action to PrioritySelector.
	case 22:
	return Read((Behave.Assets.Node)value, reader);
	case 23:
	return Read((Behave.Assets.AddAgent)value, reader);
	case 24:
	return Read((Behave.Assets.AddAgentTrees)value, reader);
	case 25:
	return Read((Behave.Assets.AddBreakPoint)value, reader);
	case 26:
	return Read((Behave.Assets.AddCollection)value, reader);
	case 27:
	return Read((Behave.Assets.AddOverride)value, reader);
	case 28:
	return Read((Behave.Assets.AddTree)value, reader);
	case 29:
	return Read((Behave.Assets.AgentBlueprint)value, reader);
	case 30:
	return Read((Behave.Assets.BroadcastAvailable)value, reader);
	case 31:
	return Read((Behave.Assets.Collection)value, reader);
	// Key 32 is shared by GraphNode and the five node types from CombineNode to OperatorNode.
	case 32:
	return Read((Behave.Assets.GraphNode)value, reader);
	case 33:
	return Read((Behave.Assets.Connection)value, reader);
	case 34:
	return Read((Behave.Assets.CurveKey)value, reader);
	case 35:
	return Read((Behave.Assets.DebuggerSettings)value, reader);
	// Key 36 is shared by Record, Field, UtilityGraph and UtilityCurve.
	case 36:
	return Read((Behave.Assets.Record)value, reader);
	case 37:
	return Read((Behave.Assets.InitialStateEnd)value, reader);
	case 38:
	return Read((Behave.Assets.Library)value, reader);
	case 39:
	return Read((Behave.Assets.MessageContainer)value, reader);
	case 40:
	return Read((Behave.Assets.Parameter)value, reader);
	case 41:
	return Read((Behave.Assets.ParameterValue)value, reader);
	case 42:
	return Read((Behave.Assets.Ping)value, reader);
	case 43:
	return Read((Behave.Assets.Point)value, reader);
	case 44:
	return Read((Behave.Assets.RemoveAgent)value, reader);
	case 45:
	return Read((Behave.Assets.RemoveBreakPoint)value, reader);
	case 46:
	return Read((Behave.Assets.RemoveCollection)value, reader);
	case 47:
	return Read((Behave.Assets.RemoveOverride)value, reader);
	case 48:
	return Read((Behave.Assets.RemoveTree)value, reader);
	case 49:
	return Read((Behave.Assets.ResetTree)value, reader);
	case 50:
	return Read((Behave.Assets.SetTreePlugged)value, reader);
	case 51:
	return Read((Behave.Assets.TickTree)value, reader);
	case 52:
	return Read((Behave.Assets.Tree)value, reader);
	case 53:
	return Read((Behave.Assets.UpdateBreakPoint)value, reader);
	case 54:
	return Read((Behave.Assets.UpdateCollection)value, reader);
	case 55:
	return Read((Behave.Assets.UpdateOverride)value, reader);
	case 56:
	return Read((Behave.Assets.UpdateTree)value, reader);
	case 57:
	return Read((Behave.Assets.VersionContainer)value, reader);
	// Keys 58 to 65 are enums, read through the boxed helpers below because the value arrives as
	// object.
	case 58:
	return ReadBoxedTesterType(value, reader);
	case 59:
	return ReadBoxedComponentCompletionType(value, reader);
	case 60:
	return ReadBoxedChildCompletionType(value, reader);
	case 61:
	return ReadBoxedPrioritySelectorType(value, reader);
	case 62:
	return ReadBoxedGateType(value, reader);
	case 63:
	return ReadBoxedOperatorType(value, reader);
	case 64:
	return ReadBoxedMessageType(value, reader);
	case 65:
	return ReadBoxedParameterType(value, reader);
			// Any key outside 0 to 65 returns null rather than throwing.
			default:
			return null;
			}
		}
		/// <summary>
		/// With no prior value, default(TesterType) is passed to Read; otherwise the boxed value is
		/// unboxed to TesterType, and the result is boxed again on return. The seven helpers that
		/// follow repeat this pattern, each for its own enum.
		/// </summary>
		internal static object ReadBoxedTesterType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.TesterType), reader) : Read((Behave.Assets.TesterType)value, reader); }
		internal static object ReadBoxedComponentCompletionType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.ComponentCompletionType), reader) : Read((Behave.Assets.ComponentCompletionType)value, reader); }
		internal static object ReadBoxedChildCompletionType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.ChildCompletionType), reader) : Read((Behave.Assets.ChildCompletionType)value, reader); }
		internal static object ReadBoxedPrioritySelectorType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.PrioritySelectorType), reader) : Read((Behave.Assets.PrioritySelectorType)value, reader); }
		internal static object ReadBoxedGateType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.GateType), reader) : Read((Behave.Assets.GateType)value, reader); }
		internal static object ReadBoxedOperatorType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.OperatorType), reader) : Read((Behave.Assets.OperatorType)value, reader); }
		internal static object ReadBoxedMessageType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.MessageType), reader) : Read((Behave.Assets.MessageType)value, reader); }
		internal static object ReadBoxedParameterType(object value, ProtoBuf.ProtoReader reader) { return value == null ? Read(default(Behave.Assets.ParameterType), reader) : Read((Behave.Assets.ParameterType)value, reader); }
		/// <summary>
		/// Instances hold no state of their own; the lookup table is static and shared.
		/// </summary>
		public Serializer() {
		}
		/// <summary>
		/// Runs once before Serializer is first used, so knownTypes is filled before any key
		/// lookup.
		/// </summary>
		static Serializer() {
			// Capacity 66 matches the 66 entries added below, one for each type, so the dictionary
			// does not resize while it is filled; Add throws on a repeated type, so each type may
			// appear only once.
			knownTypes = new Dictionary<Type, int> (66);
			// Action maps to 22, not to its own switch key 0, so a lookup by Action's type sends
			// Deserialize to the Node case.
			knownTypes.Add (typeof (Behave.Assets.Action), 22);
			knownTypes.Add (typeof (Behave.Assets.Component), 22);
			knownTypes.Add (typeof (Behave.Assets.Tester), 22);
			knownTypes.Add (typeof (Behave.Assets.Reference), 22);
			knownTypes.Add (typeof (Behave.Assets.Writer), 22);
			knownTypes.Add (typeof (Behave.Assets.OutputComponent), 22);
			knownTypes.Add (typeof (Behave.Assets.Parallel), 22);
			knownTypes.Add (typeof (Behave.Assets.DecoratorComponent), 22);
			knownTypes.Add (typeof (Behave.Assets.Interrupter), 22);
			knownTypes.Add (typeof (Behave.Assets.Repeater), 22);
			knownTypes.Add (typeof (Behave.Assets.Decorator), 22);
			knownTypes.Add (typeof (Behave.Assets.Sequence), 22);
			knownTypes.Add (typeof (Behave.Assets.Selector), 22);
			knownTypes.Add (typeof (Behave.Assets.PrioritySelector), 22);
			// The five node types from here to OperatorNode take GraphNode's key 32.
			knownTypes.Add (typeof (Behave.Assets.CombineNode), 32);
			knownTypes.Add (typeof (Behave.Assets.ConstantNode), 32);
			knownTypes.Add (typeof (Behave.Assets.RecordNode), 32);
			knownTypes.Add (typeof (Behave.Assets.GateNode), 32);
			knownTypes.Add (typeof (Behave.Assets.OperatorNode), 32);
			// Field, UtilityGraph and UtilityCurve take Record's key 36.
			knownTypes.Add (typeof (Behave.Assets.Field), 36);
			knownTypes.Add (typeof (Behave.Assets.UtilityGraph), 36);
			knownTypes.Add (typeof (Behave.Assets.UtilityCurve), 36);
			knownTypes.Add (typeof (Behave.Assets.Node), 22);
			// From AddAgent on, each class maps to the same number as its own switch case, 23 to
			// 57.
			knownTypes.Add (typeof (Behave.Assets.AddAgent), 23);
			knownTypes.Add (typeof (Behave.Assets.AddAgentTrees), 24);
			knownTypes.Add (typeof (Behave.Assets.AddBreakPoint), 25);
			knownTypes.Add (typeof (Behave.Assets.AddCollection), 26);
			knownTypes.Add (typeof (Behave.Assets.AddOverride), 27);
			knownTypes.Add (typeof (Behave.Assets.AddTree), 28);
			knownTypes.Add (typeof (Behave.Assets.AgentBlueprint), 29);
			knownTypes.Add (typeof (Behave.Assets.BroadcastAvailable), 30);
			knownTypes.Add (typeof (Behave.Assets.Collection), 31);
			knownTypes.Add (typeof (Behave.Assets.GraphNode), 32);
			knownTypes.Add (typeof (Behave.Assets.Connection), 33);
			knownTypes.Add (typeof (Behave.Assets.CurveKey), 34);
			knownTypes.Add (typeof (Behave.Assets.DebuggerSettings), 35);
			knownTypes.Add (typeof (Behave.Assets.Record), 36);
			knownTypes.Add (typeof (Behave.Assets.InitialStateEnd), 37);
			knownTypes.Add (typeof (Behave.Assets.Library), 38);
			knownTypes.Add (typeof (Behave.Assets.MessageContainer), 39);
			knownTypes.Add (typeof (Behave.Assets.Parameter), 40);
			knownTypes.Add (typeof (Behave.Assets.ParameterValue), 41);
			knownTypes.Add (typeof (Behave.Assets.Ping), 42);
			knownTypes.Add (typeof (Behave.Assets.Point), 43);
			knownTypes.Add (typeof (Behave.Assets.RemoveAgent), 44);
			knownTypes.Add (typeof (Behave.Assets.RemoveBreakPoint), 45);
			knownTypes.Add (typeof (Behave.Assets.RemoveCollection), 46);
			knownTypes.Add (typeof (Behave.Assets.RemoveOverride), 47);
			knownTypes.Add (typeof (Behave.Assets.RemoveTree), 48);
			knownTypes.Add (typeof (Behave.Assets.ResetTree), 49);
			knownTypes.Add (typeof (Behave.Assets.SetTreePlugged), 50);
			knownTypes.Add (typeof (Behave.Assets.TickTree), 51);
			knownTypes.Add (typeof (Behave.Assets.Tree), 52);
			knownTypes.Add (typeof (Behave.Assets.UpdateBreakPoint), 53);
			knownTypes.Add (typeof (Behave.Assets.UpdateCollection), 54);
			knownTypes.Add (typeof (Behave.Assets.UpdateOverride), 55);
			knownTypes.Add (typeof (Behave.Assets.UpdateTree), 56);
			knownTypes.Add (typeof (Behave.Assets.VersionContainer), 57);
			// The enum types keep their own keys, 58 to 65, which Deserialize sends to the boxed
			// helpers.
			knownTypes.Add (typeof (Behave.Assets.TesterType), 58);
			knownTypes.Add (typeof (Behave.Assets.ComponentCompletionType), 59);
			knownTypes.Add (typeof (Behave.Assets.ChildCompletionType), 60);
			knownTypes.Add (typeof (Behave.Assets.PrioritySelectorType), 61);
			knownTypes.Add (typeof (Behave.Assets.GateType), 62);
			knownTypes.Add (typeof (Behave.Assets.OperatorType), 63);
			knownTypes.Add (typeof (Behave.Assets.MessageType), 64);
			// Any number changed in this table must be matched in the switch, or Deserialize will
			// read with the wrong type.
			knownTypes.Add (typeof (Behave.Assets.ParameterType), 65);
		}
	}
}
