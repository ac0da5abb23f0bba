/*
 * Hands out a new Unity dispatcher factory or input command factory on each call; nothing is
 * cached.
 */
using Branevia.Engine.Events;
using Branevia.Input.Command;

namespace Branevia.Engine
{
    public static class FactoryProvider
    {
        public static IDispatcherFactory GetDispatcherFactory()
        {
            return new UnityDispatcherFactory();
        }

        public static ICommandFactory GetInputCommandFactory()
        {
            return new CommandFactory();
        }
    }
}
