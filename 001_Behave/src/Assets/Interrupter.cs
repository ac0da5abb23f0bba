/*
 * A DecoratorComponent subtype that adds only its description. Its control connection, single
 * output and copying behaviour all come from the base class.
 */
namespace Behave.Assets
{
    using ProtoBuf;

    [ProtoContract(Name = @"Interrupter")]
    internal class Interrupter : DecoratorComponent
    {
        internal Interrupter() { }
        public Interrupter(Tree tree) : base(tree) { }
        public Interrupter(Interrupter original, Tree tree) : base(original, tree) { }

        public override string Description { get { return @"Interrupters are evaluated every tick a connection going through them is.

Each evaluation, the interrupter ticks its control input and if the result is Failure, in stead of (in case of Success) letting the tick pass through, it resets and returns Failure itself.

Control tick resulting in Running effectively delays child execution."; }
        }
    }
}
