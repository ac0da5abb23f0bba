/*
 * Serializes and deserializes the Behave output-component class tree with protobuf-net's low-level
 * ProtoWriter and ProtoReader. Each Write for a base type finds the runtime subtype and opens a
 * nested sub-item under a field number from 101 upward. It writes the subtype's own fields inside
 * that sub-item, then writes the base type's fields after it. Each Read mirrors this, switching
 * the working instance to the subtype named by the field it meets. Connections and records go
 * through BclHelpers net-object calls with ReferenceOptions, and every instance created while
 * reading is registered with NoteObject before its fields are filled.
 */
using Behave.Assets;
using ProtoBuf.Meta;

namespace Behave.Debugger
{
    internal sealed partial class Serializer : TypeModel
    {
        /// <summary>
        /// Options used for every Connection and Record written or read here. AsReference lets an
        /// object that appears more than once be stored once and referred to afterwards, and
        /// UseConstructor has the reader build new objects through their constructor. Writing and
        /// reading must pass the same options for the stream to line up.
        /// </summary>
        private const ProtoBuf.BclHelpers.NetObjectOptions ReferenceOptions =
            ProtoBuf.BclHelpers.NetObjectOptions.AsReference | ProtoBuf.BclHelpers.NetObjectOptions.UseConstructor;

        /// <summary>
        /// Writes an OutputComponent: first the subtype sub-item, then each connection in m_Output
        /// as repeated field 1. The subtype tests run in a fixed order and the first match wins, so
        /// a class that passes more than one test is written under the earliest number. For
        /// example, a Sequence produces field 103 holding only what Write(Sequence) emits, which is
        /// nothing beyond its type check. That is followed by one field-1 entry per connection.
        /// </summary>
        private static void Write(Behave.Assets.OutputComponent value, ProtoBuf.ProtoWriter writer)
        {
            Decorator decorator = value as Decorator;
            if (value is Decorator)
            {
                // Wire type String marks a length-delimited nested message. StartSubItem and
                // EndSubItem bracket the Decorator's own fields so the reader can tell where they
                // stop.
                ProtoBuf.ProtoWriter.WriteFieldHeader(101, ProtoBuf.WireType.String, writer);
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                Write(decorator, writer);
                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            else
            {
                DecoratorComponent decoratorComponent = value as DecoratorComponent;
                if (value is DecoratorComponent)
                {
                    // Field 102 carries the DecoratorComponent branch, whose own Write adds a
                    // further sub-item for Interrupter or Repeater inside this one.
                    ProtoBuf.ProtoWriter.WriteFieldHeader(102, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                    Write(decoratorComponent, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
                else
                {
                    Sequence sequence = value as Sequence;
                    if (value is Sequence)
                    {
                        ProtoBuf.ProtoWriter.WriteFieldHeader(103, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        Write(sequence, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                    else
                    {
                        Selector selector = value as Selector;
                        if (value is Selector)
                        {
                            ProtoBuf.ProtoWriter.WriteFieldHeader(104, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                            Write(selector, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                        else
                        {
                            PrioritySelector prioritySelector = value as PrioritySelector;
                            if (value is PrioritySelector)
                            {
                                ProtoBuf.ProtoWriter.WriteFieldHeader(105, ProtoBuf.WireType.String, writer);
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                                Write(prioritySelector, writer);
                                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                            }
                            else
                            {
                                Parallel parallel = value as Parallel;
                                if (value is Parallel)
                                {
                                    ProtoBuf.ProtoWriter.WriteFieldHeader(106, ProtoBuf.WireType.String, writer);
                                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                                    Write(parallel, writer);
                                    ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                                }
                                else
                                {
                                    // No listed subtype matched. An instance whose exact type is
                                    // OutputComponent writes no sub-item, while any other class is
                                    // rejected here instead of being written without its own
                                    // fields.
                                    if (value.GetType() != typeof(Behave.Assets.OutputComponent))
                                        ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.OutputComponent), value.GetType());
                                }
                            }
                        }
                    }
                }
            }
            // The base field is written after the sub-item, so on reading the subtype field
            // arrives first and the instance already exists when field 1 is handled. A null list
            // writes nothing, and so does an empty one, so the two cannot be told apart in the
            // stream.
            System.Collections.Generic.List<Behave.Assets.Connection> outputs = value.m_Output;
            if (outputs != null)
            {
                System.Collections.Generic.List<Behave.Assets.Connection> list = outputs;
                // The List enumerator is used directly and disposed in finally. Adding or removing
                // connections during this loop would make MoveNext throw.
                System.Collections.Generic.List<Behave.Assets.Connection>.Enumerator enumerator = list.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        Behave.Assets.Connection connection = enumerator.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                        // Each connection goes out as its own field-1 entry holding a net-object
                        // wrapper under key 33. With AsReference, a connection already written
                        // earlier in the stream can be stored as a reference instead of a second
                        // copy.
                        ProtoBuf.BclHelpers.WriteNetObject(connection, writer, 33, ReferenceOptions);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads an OutputComponent and returns the instance to use, which can differ from the one
        /// passed in. Fields 101 to 106 select the subtype and read its nested fields, field 1
        /// appends connections, and anything else is skipped. The base type itself is never
        /// constructed here. Unless a subtype field creates the instance first or the caller passes
        /// one, field 1, unknown fields and the final check all throw. For example, field 103
        /// followed by two field-1 entries yields a new Sequence with two connections.
        /// </summary>
        private static Behave.Assets.OutputComponent Read(Behave.Assets.OutputComponent value, ProtoBuf.ProtoReader reader)
        {
            int field;
            // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
            // the loop.
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field != 1)
                {
                    if (field != 101)
                    {
                        if (field != 102)
                        {
                            if (field != 103)
                            {
                                if (field != 104)
                                {
                                    if (field != 105)
                                    {
                                        if (field != 106)
                                        {
                                            // An unknown field can be skipped only once an
                                            // instance exists. With value still null, no bare
                                            // OutputComponent can be created, so this throws.
                                            if (value == null)
                                            {
                                                ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.OutputComponent));
                                                value = null;
                                            }
                                            reader.SkipField();
                                        }
                                        else
                                        {
                                            // When value already holds an object of another type,
                                            // a new Parallel is created, registered and handed to
                                            // ProtoReader.Merge together with the old object.
                                            // Whatever Merge returns replaces value. When value is
                                            // null, the cast below yields null and Read(Parallel)
                                            // creates the instance itself.
                                            if (value != null && !(value is Parallel))
                                            {
                                                ProtoBuf.ProtoReader source = reader;
                                                Behave.Assets.OutputComponent previous = value;
                                                Parallel created = new Parallel();
                                                ProtoBuf.ProtoReader.NoteObject(created, reader);
                                                value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                                            }
                                            Parallel parallel = (Parallel)value;
                                            // The subtype reader runs between StartSubItem and
                                            // EndSubItem, so it sees only the bytes of the nested
                                            // message and its own loop stops at that message's
                                            // end.
                                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                            Parallel result = Read(parallel, reader);
                                            ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                            // The subtype reader may create the instance, so its
                                            // return value must be stored back into value for
                                            // later fields such as field 1 to use.
                                            value = result;
                                        }
                                    }
                                    else
                                    {
                                        // Field 105 follows the same create, register and merge
                                        // steps for PrioritySelector. The nested fields are then
                                        // read by Read(PrioritySelector).
                                        if (value != null && !(value is PrioritySelector))
                                        {
                                            ProtoBuf.ProtoReader source = reader;
                                            Behave.Assets.OutputComponent previous = value;
                                            PrioritySelector created = new PrioritySelector();
                                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                                            value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                                        }
                                        PrioritySelector prioritySelector = (PrioritySelector)value;
                                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                        PrioritySelector result = Read(prioritySelector, reader);
                                        ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                        value = result;
                                    }
                                }
                                else
                                {
                                    // Field 104 applies the same steps for Selector, whose reader
                                    // skips every nested field, so this branch only fixes the
                                    // instance's type.
                                    if (value != null && !(value is Selector))
                                    {
                                        ProtoBuf.ProtoReader source = reader;
                                        Behave.Assets.OutputComponent previous = value;
                                        Selector created = new Selector();
                                        ProtoBuf.ProtoReader.NoteObject(created, reader);
                                        value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                                    }
                                    Selector selector = (Selector)value;
                                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                    Selector result = Read(selector, reader);
                                    ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                    value = result;
                                }
                            }
                            else
                            {
                                // Field 103 applies the same steps for Sequence, whose reader also
                                // only fixes the type and skips nested fields.
                                if (value != null && !(value is Sequence))
                                {
                                    ProtoBuf.ProtoReader source = reader;
                                    Behave.Assets.OutputComponent previous = value;
                                    Sequence created = new Sequence();
                                    ProtoBuf.ProtoReader.NoteObject(created, reader);
                                    value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                                }
                                Sequence sequence = (Sequence)value;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                Sequence result = Read(sequence, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                value = result;
                            }
                        }
                        else
                        {
                            // Unlike the other subtype branches, no DecoratorComponent is created
                            // here. If value already holds another type, ThrowCannotCreateInstance
                            // is raised before Merge runs. With value null, the cast gives null,
                            // and Read(DecoratorComponent) must find an Interrupter or Repeater
                            // field inside the sub-item to obtain an instance, or it throws.
                            if (value != null && !(value is DecoratorComponent))
                            {
                                ProtoBuf.ProtoReader source = reader;
                                Behave.Assets.OutputComponent previous = value;
                                ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.DecoratorComponent));
                                value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, null);
                            }
                            DecoratorComponent decoratorComponent = (DecoratorComponent)value;
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                            DecoratorComponent result = Read(decoratorComponent, reader);
                            ProtoBuf.ProtoReader.EndSubItem(token, reader);
                            value = result;
                        }
                    }
                    else
                    {
                        // Field 101 applies the create, register and merge steps for Decorator.
                        // Read(Decorator) then fills its name and parameters from the nested
                        // fields.
                        if (value != null && !(value is Decorator))
                        {
                            ProtoBuf.ProtoReader source = reader;
                            Behave.Assets.OutputComponent previous = value;
                            Decorator created = new Decorator();
                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                            value = (Behave.Assets.OutputComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                        }
                        Decorator decorator = (Decorator)value;
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                        Decorator result = Read(decorator, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        value = result;
                    }
                }
                else
                {
                    // Connections need an existing instance to hold them. If field 1 arrives
                    // before any subtype field and no instance was passed in, this throws.
                    if (value == null)
                    {
                        ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.OutputComponent));
                        value = null;
                    }
                    Behave.Assets.OutputComponent target = value;
                    // The existing list is kept and appended to, so connections already on the
                    // instance stay ahead of the ones read. A new list is made only when m_Output
                    // is null.
                    System.Collections.Generic.List<Behave.Assets.Connection> list = target.m_Output;
                    System.Collections.Generic.List<Behave.Assets.Connection> original = list;
                    if (list == null)
                    {
                        list = new System.Collections.Generic.List<Behave.Assets.Connection>();
                    }
                    // The first entry's header was already consumed by ReadFieldHeader, hence
                    // do-while. TryReadFieldHeader consumes each following header only if it has
                    // the same field number, so a run of consecutive field-1 entries is read in
                    // one pass. A field-1 entry that comes later, after another field, starts a
                    // new pass that appends to the same list.
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        // Passing null as the existing object makes each entry either a newly
                        // built Connection or, under AsReference, an instance seen earlier in the
                        // stream. Key 33 matches the one Write uses for connections.
                        list.Add((Behave.Assets.Connection)ProtoBuf.BclHelpers.ReadNetObject(null, reader, 33, typeof(Behave.Assets.Connection), ReferenceOptions));
                    }
                    while (reader.TryReadFieldHeader(fieldNumber));
                    System.Collections.Generic.List<Behave.Assets.Connection> assigned;
                    // The field is assigned only when a new list was created. When the existing
                    // list was extended in place, there is nothing to store.
                    if (original != list)
                    {
                        assigned = list;
                    }
                    else
                    {
                        assigned = null;
                    }
                    if (assigned != null)
                    {
                        target.m_Output = assigned;
                    }
                }
            }

            // An empty message with no instance passed in ends here and throws, because this
            // reader never constructs OutputComponent directly.
            if (value == null)
            {
                ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.OutputComponent));
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Writes the two enum settings of a Parallel, each only when it differs from its left-out
        /// value, and rejects subclasses of Parallel. Enum values are mapped to fixed wire numbers
        /// case by case instead of being cast, so the stream does not follow the enums' underlying
        /// numbers.
        /// </summary>
        private static void Write(Behave.Assets.Parallel value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Parallel))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Parallel), value.GetType());
            Behave.Assets.ComponentCompletionType componentCompletion = value.m_ComponentCompletion;
            // The default value writes nothing. One is written as 1 and All as 2, and any other
            // value throws through ThrowEnumException, so field 1 only ever carries 1 or 2.
            if (componentCompletion != default(Behave.Assets.ComponentCompletionType))
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                Behave.Assets.ComponentCompletionType current = componentCompletion;
                if (current != Behave.Assets.ComponentCompletionType.One)
                {
                    if (current != Behave.Assets.ComponentCompletionType.All)
                    {
                        ProtoBuf.ProtoWriter.ThrowEnumException(writer, current);
                    }
                    else
                    {
                        ProtoBuf.ProtoWriter.WriteInt32(2, writer);
                    }
                }
                else
                {
                    ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                }
            }
            Behave.Assets.ChildCompletionType childCompletion = value.m_ChildCompletion;
            // Success is the value left out of the stream. Failure becomes 1 and SuccessOrFailure
            // becomes 2, matching the 0, 1, 2 mapping in Read(Parallel).
            if (childCompletion != Behave.Assets.ChildCompletionType.Success)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                Behave.Assets.ChildCompletionType current = childCompletion;
                if (current != Behave.Assets.ChildCompletionType.Failure)
                {
                    if (current != Behave.Assets.ChildCompletionType.SuccessOrFailure)
                    {
                        // ThrowEnumException rejects an enum value with no wire mapping. The
                        // returns that follow end the method early, which changes nothing in the
                        // output because this is the last field written.
                        ProtoBuf.ProtoWriter.ThrowEnumException(writer, current);
                        return;
                    }
                    ProtoBuf.ProtoWriter.WriteInt32(2, writer);
                    return;
                }
                else
                {
                    ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                }
            }
        }

        /// <summary>
        /// Reads a Parallel, creating and registering one at the first field, or at the end if the
        /// message is empty, so the result is never null. Field 1 sets m_ComponentCompletion and
        /// field 2 sets m_ChildCompletion through explicit wire-number mappings. A field that is
        /// absent leaves the instance's current value in place, and other fields are skipped.
        /// </summary>
        private static Behave.Assets.Parallel Read(Behave.Assets.Parallel value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field != 1)
                {
                    if (field != 2)
                    {
                        // Even a field that will be skipped triggers creation, so the returned
                        // instance exists and is registered however the message is made up.
                        if (value == null)
                        {
                            Parallel created = new Parallel();
                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                            value = created;
                        }
                        reader.SkipField();
                    }
                    else
                    {
                        if (value == null)
                        {
                            Parallel created = new Parallel();
                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                            value = created;
                        }
                        Parallel target = value;
                        // Write never emits 0 here because Success is left out, but an incoming 0
                        // is still accepted as Success. Negative numbers or numbers above 2 throw
                        // through ThrowEnumException.
                        int enumValue = reader.ReadInt32();
                        switch (enumValue)
                        {
                            case 0:
                                {
                                    target.m_ChildCompletion = Behave.Assets.ChildCompletionType.Success;
                                    break;
                                }
                            case 1:
                                {
                                    target.m_ChildCompletion = Behave.Assets.ChildCompletionType.Failure;
                                    break;
                                }
                            case 2:
                                {
                                    target.m_ChildCompletion = Behave.Assets.ChildCompletionType.SuccessOrFailure;
                                    break;
                                }
                            default:
                                {
                                    reader.ThrowEnumException(typeof(Behave.Assets.ChildCompletionType), enumValue);
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    if (value == null)
                    {
                        Parallel created = new Parallel();
                        ProtoBuf.ProtoReader.NoteObject(created, reader);
                        value = created;
                    }
                    Parallel target = value;
                    // Only 1 and 2 are accepted. A 0 or any other number throws, which fits Write
                    // never emitting 0 for this field.
                    int enumValue = reader.ReadInt32();
                    switch (enumValue)
                    {
                        case 1:
                            {
                                target.m_ComponentCompletion = Behave.Assets.ComponentCompletionType.One;
                                break;
                            }
                        case 2:
                            {
                                target.m_ComponentCompletion = Behave.Assets.ComponentCompletionType.All;
                                break;
                            }
                        default:
                            {
                                reader.ThrowEnumException(typeof(Behave.Assets.ComponentCompletionType), enumValue);
                                break;
                            }
                    }
                }
            }
            // An empty Parallel message still yields an instance, registered the same way as
            // inside the loop.
            if (value == null)
            {
                Parallel created = new Parallel();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Writes a DecoratorComponent: the Interrupter (101) or Repeater (102) sub-item first,
        /// then the control connection as field 1. An instance whose exact type is
        /// DecoratorComponent writes no sub-item, and any other unlisted subclass throws.
        /// Read(DecoratorComponent) cannot construct the base type, so a stream written from a
        /// plain DecoratorComponent can be read back only into an instance the caller supplies.
        /// </summary>
        private static void Write(Behave.Assets.DecoratorComponent value, ProtoBuf.ProtoWriter writer)
        {
            Interrupter interrupter = value as Interrupter;
            if (value is Interrupter)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(101, ProtoBuf.WireType.String, writer);
                ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                Write(interrupter, writer);
                ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            else
            {
                Repeater repeater = value as Repeater;
                if (value is Repeater)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(102, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                    Write(repeater, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
                else
                {
                    if (value.GetType() != typeof(Behave.Assets.DecoratorComponent))
                        ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.DecoratorComponent), value.GetType());
                }
            }
            // A null control writes nothing. When read back, the field then stays as the instance
            // holds it.
            Behave.Assets.Connection control = value.m_Control;
            if (control != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                // The control uses the same key 33 and ReferenceOptions as the m_Output entries.
                // The same Connection object reached through both paths can therefore be written
                // as a reference the second time.
                ProtoBuf.BclHelpers.WriteNetObject(control, writer, 33, ReferenceOptions);
            }
        }

        /// <summary>
        /// Reads a DecoratorComponent and returns the instance to use. Fields 101 and 102 switch
        /// value to an Interrupter or Repeater, field 1 reads the control connection, and other
        /// fields are skipped once an instance exists. With no instance passed in, it throws if
        /// field 1, an unknown field or the end of the message comes before a subtype field.
        /// </summary>
        private static Behave.Assets.DecoratorComponent Read(Behave.Assets.DecoratorComponent value, ProtoBuf.ProtoReader reader)
        {
            Behave.Assets.Connection control;
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field != 1)
                {
                    if (field != 101)
                    {
                        if (field != 102)
                        {
                            // Skipping requires an instance. The base type is never created in
                            // this reader, so a null value throws here.
                            if (value == null)
                            {
                                ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.DecoratorComponent));
                                value = null;
                            }
                            reader.SkipField();
                        }
                        else
                        {
                            // As in the OutputComponent reader, an existing instance of another
                            // type is replaced by a new, registered Repeater passed through Merge.
                            // A null value is left for Read(Repeater) to create.
                            if (value != null && !(value is Repeater))
                            {
                                ProtoBuf.ProtoReader source = reader;
                                Behave.Assets.DecoratorComponent previous = value;
                                Repeater created = new Repeater();
                                ProtoBuf.ProtoReader.NoteObject(created, reader);
                                value = (Behave.Assets.DecoratorComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                            }
                            Repeater repeater = (Repeater)value;
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                            Repeater result = Read(repeater, reader);
                            ProtoBuf.ProtoReader.EndSubItem(token, reader);
                            value = result;
                        }
                    }
                    else
                    {
                        // Field 101 handles Interrupter the same way.
                        if (value != null && !(value is Interrupter))
                        {
                            ProtoBuf.ProtoReader source = reader;
                            Behave.Assets.DecoratorComponent previous = value;
                            Interrupter created = new Interrupter();
                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                            value = (Behave.Assets.DecoratorComponent)ProtoBuf.ProtoReader.Merge(source, previous, created);
                        }
                        // Read(Interrupter) skips every field inside the sub-item, so this branch
                        // only fixes the instance's type.
                        Interrupter interrupter = (Interrupter)value;
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                        Interrupter result = Read(interrupter, reader);
                        ProtoBuf.ProtoReader.EndSubItem(token, reader);
                        value = result;
                    }
                }
                else
                {
                    if (value == null)
                    {
                        ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.DecoratorComponent));
                        value = null;
                    }
                    Behave.Assets.DecoratorComponent target = value;
                    // The current m_Control is handed to ReadNetObject as the existing object. The
                    // result is stored only when it is non-null, so a null result leaves the
                    // previous control in place.
                    control = (Behave.Assets.Connection)ProtoBuf.BclHelpers.ReadNetObject(value.m_Control, reader, 33, typeof(Behave.Assets.Connection), ReferenceOptions);
                    if (control != null)
                    {
                        target.m_Control = control;
                    }
                }
            }
            // Value is still null here only when no instance was supplied and the message had no
            // Interrupter or Repeater field.
            if (value == null)
            {
                ProtoBuf.Meta.TypeModel.ThrowCannotCreateInstance(typeof(Behave.Assets.DecoratorComponent));
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Interrupter has no fields of its own. Writing only confirms the exact type, so the
        /// sub-item it sits in stays empty.
        /// </summary>
        private static void Write(Behave.Assets.Interrupter value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Interrupter))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Interrupter), value.GetType());
        }

        /// <summary>
        /// Skips every field in the sub-item and returns the passed instance, or a new registered
        /// Interrupter when none was given, so it never returns null.
        /// </summary>
        private static Behave.Assets.Interrupter Read(Behave.Assets.Interrupter value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (value == null)
                {
                    Interrupter created = new Interrupter();
                    ProtoBuf.ProtoReader.NoteObject(created, reader);
                    value = created;
                }
                reader.SkipField();
            }
            if (value == null)
            {
                Interrupter created = new Interrupter();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Repeater has no fields of its own. Writing only rejects subclasses, leaving its sub-item
        /// empty.
        /// </summary>
        private static void Write(Behave.Assets.Repeater value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Repeater))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Repeater), value.GetType());
        }

        /// <summary>
        /// Like Read(Interrupter), it skips all nested fields and always returns an instance,
        /// creating and registering one when none was passed in.
        /// </summary>
        private static Behave.Assets.Repeater Read(Behave.Assets.Repeater value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (value == null)
                {
                    Repeater created = new Repeater();
                    ProtoBuf.ProtoReader.NoteObject(created, reader);
                    value = created;
                }
                reader.SkipField();
            }
            if (value == null)
            {
                Repeater created = new Repeater();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Writes a Decorator's three values as fields 1 to 3, leaving out null strings and a zero
        /// float. The float test uses !=, so both 0f and -0f are left out, while NaN compares
        /// unequal to 0 and is written. A value left out reads back as whatever the receiving
        /// instance already holds.
        /// </summary>
        private static void Write(Behave.Assets.Decorator value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Decorator))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Decorator), value.GetType());
            string name = value.m_Name;
            if (name != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(name, writer);
            }
            string stringParameter = value.m_StringParameter;
            if (stringParameter != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(stringParameter, writer);
            }
            float floatParameter = value.m_FloatParameter;
            if (floatParameter != 0f)
            {
                // Fixed32 is the four-byte wire type WriteSingle needs. Read(Decorator) reads it
                // back with ReadSingle.
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
                ProtoBuf.ProtoWriter.WriteSingle(floatParameter, writer);
            }
        }

        /// <summary>
        /// Reads fields 1 to 3 into a Decorator, creating and registering one at the first field or
        /// at the end. Strings are assigned only when ReadString returns non-null, so an existing
        /// value is never replaced by null, while the float is always assigned. If a field appears
        /// twice, the later occurrence overwrites the earlier one.
        /// </summary>
        private static Behave.Assets.Decorator Read(Behave.Assets.Decorator value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (field != 1)
                {
                    if (field != 2)
                    {
                        if (field != 3)
                        {
                            // Unknown fields still force creation before being skipped, so the
                            // result is the same instance whatever fields are present.
                            if (value == null)
                            {
                                Decorator created = new Decorator();
                                ProtoBuf.ProtoReader.NoteObject(created, reader);
                                value = created;
                            }
                            reader.SkipField();
                        }
                        else
                        {
                            if (value == null)
                            {
                                Decorator created = new Decorator();
                                ProtoBuf.ProtoReader.NoteObject(created, reader);
                                value = created;
                            }
                            // The float is assigned directly with no null check, since a value
                            // type is read.
                            value.m_FloatParameter = reader.ReadSingle();
                        }
                    }
                    else
                    {
                        if (value == null)
                        {
                            Decorator created = new Decorator();
                            ProtoBuf.ProtoReader.NoteObject(created, reader);
                            value = created;
                        }
                        Decorator target = value;
                        string stringParameter = reader.ReadString();
                        if (stringParameter != null)
                        {
                            target.m_StringParameter = stringParameter;
                        }
                    }
                }
                else
                {
                    if (value == null)
                    {
                        Decorator created = new Decorator();
                        ProtoBuf.ProtoReader.NoteObject(created, reader);
                        value = created;
                    }
                    Decorator target = value;
                    string name = reader.ReadString();
                    if (name != null)
                    {
                        target.m_Name = name;
                    }
                }
            }
            if (value == null)
            {
                Decorator created = new Decorator();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Sequence has no fields of its own. Writing only rejects subclasses, so its sub-item is
        /// empty.
        /// </summary>
        private static void Write(Behave.Assets.Sequence value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Sequence))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Sequence), value.GetType());
        }

        /// <summary>
        /// Skips all nested fields and returns the passed Sequence or a new registered one, never
        /// null.
        /// </summary>
        private static Behave.Assets.Sequence Read(Behave.Assets.Sequence value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (value == null)
                {
                    Sequence created = new Sequence();
                    ProtoBuf.ProtoReader.NoteObject(created, reader);
                    value = created;
                }
                reader.SkipField();
            }
            if (value == null)
            {
                Sequence created = new Sequence();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Selector has no fields of its own. Writing only rejects subclasses, so its sub-item is
        /// empty.
        /// </summary>
        private static void Write(Behave.Assets.Selector value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.Selector))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.Selector), value.GetType());
        }

        /// <summary>
        /// Skips all nested fields and returns the passed Selector or a new registered one, never
        /// null.
        /// </summary>
        private static Behave.Assets.Selector Read(Behave.Assets.Selector value, ProtoBuf.ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                if (value == null)
                {
                    Selector created = new Selector();
                    ProtoBuf.ProtoReader.NoteObject(created, reader);
                    value = created;
                }
                reader.SkipField();
            }
            if (value == null)
            {
                Selector created = new Selector();
                ProtoBuf.ProtoReader.NoteObject(created, reader);
                value = created;
            }
            return value;
        }

        /// <summary>
        /// Writes a PrioritySelector in three parts. Each name in m_OutputNames becomes a repeated
        /// field 1, m_Type becomes field 2 when it is not Standard, and each entry of
        /// m_OutputRecords becomes a repeated field-3 net object. A null list writes nothing, and
        /// so does an empty one.
        /// </summary>
        private static void Write(Behave.Assets.PrioritySelector value, ProtoBuf.ProtoWriter writer)
        {
            if (value.GetType() != typeof(Behave.Assets.PrioritySelector))
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Behave.Assets.PrioritySelector), value.GetType());
            System.Collections.Generic.List<string> outputNames = value.m_OutputNames;
            if (outputNames != null)
            {
                System.Collections.Generic.List<string> list = outputNames;
                System.Collections.Generic.List<string>.Enumerator enumerator = list.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string outputName = enumerator.Current;
                        // Names are written in list order, one field-1 entry each.
                        ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
                        ProtoBuf.ProtoWriter.WriteString(outputName, writer);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            Behave.Assets.PrioritySelectorType selectorType = value.m_Type;
            // Standard is left out and Record is written as 1. Any other value throws, so field 2
            // only ever carries 1.
            if (selectorType != Behave.Assets.PrioritySelectorType.Standard)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                Behave.Assets.PrioritySelectorType current = selectorType;
                if (current != Behave.Assets.PrioritySelectorType.Record)
                {
                    ProtoBuf.ProtoWriter.ThrowEnumException(writer, current);
                }
                else
                {
                    ProtoBuf.ProtoWriter.WriteInt32(1, writer);
                }
            }
            System.Collections.Generic.List<Behave.Assets.Record> outputRecords = value.m_OutputRecords;
            if (outputRecords != null)
            {
                System.Collections.Generic.List<Behave.Assets.Record> records = outputRecords;
                System.Collections.Generic.List<Behave.Assets.Record>.Enumerator enumerator = records.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        Behave.Assets.Record record = enumerator.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                        // Records use key 36 instead of the connections' key 33, with the same
                        // ReferenceOptions. A Record object listed twice can be written in full
                        // once and referenced after that.
                        ProtoBuf.BclHelpers.WriteNetObject(record, writer, 36, ReferenceOptions);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
        }
    }
}
