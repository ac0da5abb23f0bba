/*
 * Base for decorators that have one child output plus an optional separate control connection.
 * ProtoInclude tags 101 and 102 let the serializer restore Interrupter and Repeater. The control
 * travels with the output through copying, dirty tracking, validation, removal, purging and
 * reference replacement.
 */
namespace Behave.Assets
{
    using ProtoBuf;

    [ProtoContract(Name = @"DecoratorComponent")]
    [ProtoInclude(101, typeof(Interrupter))]
    [ProtoInclude(102, typeof(Repeater))]
    internal abstract class DecoratorComponent : OutputComponent
    {
        internal DecoratorComponent() { }
        public DecoratorComponent(Tree tree) : base(tree) { }
        /// <summary>
        /// The control's target is copied into the new tree and linked back with a Connection whose
        /// third argument is true.
        /// </summary>
        public DecoratorComponent(DecoratorComponent original, Tree tree) : base(original, tree)
        {
            if (original.m_Control != null)
                new Connection(this, Copy(original.m_Control.To, tree), true);
        }

        public override bool IsDirty
        {
            get { return base.IsDirty || (m_Control != null && m_Control.IsDirty); }
            // Clearing dirty also clears the control; setting dirty to true leaves the control as
            // it is.
            set { if (!value && m_Control != null) m_Control.IsDirty = false; base.IsDirty = value; }
        }

        [ProtoMember(1, Name = @"Control", AsReference = true)]
        internal Connection m_Control = null;
        public Connection Control
        {
            get { return m_Control; }
            set { if (m_Control != value) { IsDirty = true; m_Control = value; } }
        }

        public override bool Valid
        {
            // A control that has no target, or an invalid one, makes the whole decorator invalid.
            get { return base.Valid && (Control == null || (Control.To != null && Control.To.Valid)); }
        }

        public override Connection AddOutput(Connection connection)
        {
            if (Output.Count == 0)
            {
                SelectedOutput = connection;
                return base.AddOutput(connection);
            }
            else return null;
        }

        public override bool RemoveOutput(Connection connection)
        {
            // The control is checked first, so removing it never touches the ordinary outputs.
            if (m_Control == connection)
            {
                m_Control = null;
                return true;
            }
            else return base.RemoveOutput(connection);
        }

        public override void PurgeSubTree()
        {
            base.PurgeSubTree();
            if (m_Control != null)
            {
                // The control's target is detached and removed from the tree before its own
                // subtree is purged, in the same order OutputComponent uses for children.
                m_Control.To.Input = null;
                Tree.Remove(m_Control.To);
                if (m_Control.To is OutputComponent) ((OutputComponent)m_Control.To).PurgeSubTree();
                m_Control = null;
            }
        }

        public override bool ReplaceReferences(Asset original, Asset replacement)
        {
            if (original == null) return false;

            bool replaced = base.ReplaceReferences(original, replacement);

            // The base call has already run, so short-circuiting on the control result never skips
            // the output search.
            return (Control != null && Control.To != null && Control.To.ReplaceReferences(original, replacement)) || replaced;
        }
    }
}
