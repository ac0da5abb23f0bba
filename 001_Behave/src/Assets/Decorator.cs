/*
 * A deprecated component with a name, a string parameter and a float parameter. All three are
 * stored as ProtoBuf members and carried over by the copying constructor. Its AddOutput limits it
 * to a single child, which becomes the selected output.
 */
namespace Behave.Assets
{
    using ProtoBuf;

    [ProtoContract(Name = @"Decorator"), Deprecated]
    internal class Decorator : OutputComponent
    {
        internal Decorator() { }
        public Decorator(Tree tree) : base(tree) { }
        /// <summary>
        /// The base constructor copies the subtree, and each child goes through AddOutput, so a
        /// copy keeps at most one child.
        /// </summary>
        public Decorator(Decorator original, Tree tree) : base(original, tree)
        {
            m_Name = original.m_Name;
            m_StringParameter = original.m_StringParameter;
            m_FloatParameter = original.m_FloatParameter;
        }

        [ProtoMember(1, Name = @"Name")]
        internal string m_Name = "NewDecorator";
        public string Name
        {
            get { return m_Name; }
            // Dirty is set only on a real change, so assigning the same name leaves the asset
            // clean.
            set { if (m_Name != value) { IsDirty = true; m_Name = value; } }
        }

        [ProtoMember(2, Name = @"StringParameter")]
        internal string m_StringParameter = string.Empty;
        public string StringParameter
        {
            get { return m_StringParameter; }
            set { if (m_StringParameter != value) { IsDirty = true; m_StringParameter = value; } }
        }

        [ProtoMember(3, Name = @"FloatParameter")]
        internal float m_FloatParameter = 0f;
        public float FloatParameter
        {
            get { return m_FloatParameter; }
            set { if (m_FloatParameter != value) { IsDirty = true; m_FloatParameter = value; } }
        }

        public override string Description { get { return @"When Decorators are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is defined, the default Tick method defined in IAgent is used and if a forward is set up then that is used instead. The Decorator id and its parameters will be given in this call (if applicable) and if this is the first call to the Decorator (and not a return call through a Running state), the init boolean will be set to true (if applicable) - otherwise false.

If TickDecorator returns Success, the child of the Decorator will be ticked and the result of that tick will be returned by the Decorator.

If TickDecorator returns Failure, the child of the Decorator will not be ticked and the Decorator will return Success (task completed).

If TickDecorator returns Running, the child will be ticked and regardless of the result of this tick, the Decorator will return Running.

The name of the Decorator can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Decorators."; }
        }

        /// <summary>
        /// Only the first connection is accepted, and it becomes the selected output. Any later one
        /// is refused by returning null and is not added.
        /// </summary>
        public override Connection AddOutput(Connection connection)
        {
            if (Output.Count == 0)
            {
                SelectedOutput = connection;
                return base.AddOutput(connection);
            }
            else return null;
        }
    }
}
