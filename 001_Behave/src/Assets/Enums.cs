/*
 * Small enums shared by the asset model: storage format, how child and component completion is
 * judged, the kinds of debugger protocol message, parameter value kinds and priority selector
 * modes.
 */
namespace Behave.Assets
{
    internal enum AssetFormat { ProtoBuf, JSON}
    internal enum ChildCompletionType { Success, Failure, SuccessOrFailure }
    /// <summary>
    /// One and All have the explicit values 1 and 2, so a default zero value matches neither
    /// member.
    /// </summary>
    internal enum ComponentCompletionType { One=1, All=2 }
    internal enum MessageType 
    {
        BroadcastAvailable, 
        InitialStateEnd,
        AddAgent, 
        AddTree, 
        AddAgentTrees, 
        AddCollection, 
        UpdateTree, 
        UpdateCollection,
        SetTreePlugged,
        TickTree,
        ResetTree,
        AddOverride,
        RemoveOverride,
        UpdateOverride,
        RemoveTree,
        RemoveAgent,
        RemoveCollection,
        AddBreakPoint,
        RemoveBreakPoint,
        UpdateBreakPoint,
        Ping,
    };
    internal enum ParameterType { Context, String, Float }
    internal enum PrioritySelectorType { Standard, Record }
}
