using Behave.Assets;

namespace Behave.Debugger
{
    /// <summary>
    /// Handles a ProtocolMessage together with the Interface that sent it.
    /// </summary>
    internal delegate void ProtocolMessageHandler( ProtocolMessage message, Interface sender );
}
