/*
 * Defines the protobuf-net message classes sent over a network link, plus a MessageContainer
 * envelope that carries one of them with a MessageType discriminator. Each message class derives
 * from ProtocolMessage and puts its attributes on properties, so the serializer reads and writes
 * the backing fields through those getters and setters. To send a message, a caller passes it to
 * MessageContainer.Create. Create routes the message into the matching payload property, and that
 * property's setter also records the Type. On receipt, the container's Message property switches
 * on Type and returns the payload as a ProtocolMessage.
 */
#pragma warning disable 1591

namespace Behave.Assets {
  /// <summary>
  /// Field numbers 1 to 4 identify each value on the wire; the Name strings do not. Renumbering a
  /// member therefore breaks compatibility with any peer that still uses the old numbers.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"AddTree")]
  internal class AddTree : ProtocolMessage {
    private int m_ID;
    private string m_Name;
    private byte[] m_AssetData;
    private string[] m_LibraryActionNames;

    /// <summary>
    /// IsRequired = true makes protobuf-net write the field even when it holds the default, so an
    /// ID of 0 still appears on the wire. With DataFormat.Default an int is written as a varint:
    /// 300 encodes as the two bytes 0xAC 0x02, and any negative value takes ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get {return m_Name;}
      set {m_Name = value;}
    }

    /// <summary>
    /// Written as one length-delimited bytes field. A 1,000-byte array costs one key byte (field 3,
    /// wire type 2 gives 26), a two-byte varint length, and the 1,000 data bytes, 1,003 bytes in
    /// all.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"AssetData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] AssetData
    {
      get {return m_AssetData;}
      set {m_AssetData = value;}
    }

    /// <summary>
    /// A string array becomes a repeated field. Each entry is written as its own length-delimited
    /// string under field number 4, in array order.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true, Name=@"LibraryActionNames", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string[] LibraryActionNames
    {
      get {return m_LibraryActionNames;}
      set {m_LibraryActionNames = value;}
    }
  }

  /// <summary>
  /// Pairs an ID with a list of tree IDs; the message has no other fields.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"AddAgentTrees")]  
  internal class AddAgentTrees : ProtocolMessage {
    private int m_ID;
    private int[] m_TreeIDs;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    /// <summary>
    /// IsPacked is not set, so each element is written with its own key byte followed by its
    /// varint. Three IDs 1, 2, 3 take six bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"TreeIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int[] TreeIDs
    {
      get {return m_TreeIDs;}
      set {m_TreeIDs = value;}
    }
  }
  
  /// <summary>
  /// Describes a collection by ID, Name and AssetData, plus two record arrays. RecordIDs and
  /// RecordNames are serialized as independent repeated fields under numbers 4 and 5, and each
  /// keeps its own order.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"AddCollection")]  
  internal class AddCollection : ProtocolMessage {
    private int m_ID;
    private string m_Name;
    private byte[] m_AssetData;
    private int[] m_RecordIDs;
    private string[] m_RecordNames;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get {return m_Name;}
      set {m_Name = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"AssetData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] AssetData
    {
      get {return m_AssetData;}
      set {m_AssetData = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true, Name=@"RecordIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int[] RecordIDs
    {
      get {return m_RecordIDs;}
      set {m_RecordIDs = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = true, Name=@"RecordNames", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string[] RecordNames
    {
      get {return m_RecordNames;}
      set {m_RecordNames = value;}
    }
  }

  /// <summary>
  /// Reports a tree's ActiveComponentID and Plugged flag. Another UpdateTree can be nested in
  /// SubtreeUpdate, so a single message can describe a chain of any depth.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"UpdateTree")]  
  internal class UpdateTree : ProtocolMessage {
    private int m_ID;
    private int m_ActiveComponentID;
    private bool m_Plugged;
    /// <summary>
    /// Has the same type as the enclosing class, which is what makes the recursive nesting
    /// possible.
    /// </summary>
    private UpdateTree m_SubtreeUpdate;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"ActiveComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ActiveComponentID
    {
      get {return m_ActiveComponentID;}
      set {m_ActiveComponentID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"Plugged", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Plugged
    {
      get {return m_Plugged;}
      set {m_Plugged = value;}
    }

    /// <summary>
    /// This is the only optional member in the class. A null SubtreeUpdate is omitted from the
    /// output, which ends the chain. A non-null one is written as a nested length-delimited
    /// UpdateTree, which carries its own required fields.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name=@"SubtreeUpdate", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpdateTree SubtreeUpdate
    {
      get {return m_SubtreeUpdate;}
      set {m_SubtreeUpdate = value;}
    }

  }

  /// <summary>
  /// Carries new record data for the collection named by ID, as two separate repeated fields:
  /// RecordIDs and RecordValues.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"UpdateCollection")]  
  internal class UpdateCollection : ProtocolMessage {
    private int m_ID;
    private int[] m_RecordIDs;
    private float[] m_RecordValues;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"RecordIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int[] RecordIDs
    {
      get {return m_RecordIDs;}
      set {m_RecordIDs = value;}
    }

    /// <summary>
    /// DataFormat.Default writes each float as a fixed 32-bit value. Every entry therefore costs
    /// four bytes plus its key, whatever its magnitude.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"RecordValues", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public float[] RecordValues
    {
      get {return m_RecordValues;}
      set {m_RecordValues = value;}
    }
  }

  /// <summary>
  /// Carries only an ID and a Plugged flag. The flag is a varint 0 or 1, and because it is required
  /// it is written even when false.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name=@"SetTreePlugged")]
  internal class SetTreePlugged : ProtocolMessage {
    private int m_ID;
    private bool m_Plugged;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"Plugged", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Plugged
    {
      get {return m_Plugged;}
      set {m_Plugged = value;}
    }

  }

  /// <summary>
  /// TickTree, ResetTree, RemoveTree, RemoveAgent and RemoveCollection share the same one-field
  /// layout, an int at field 1, so their bytes alone cannot be told apart. Only the container field
  /// that holds them, or the container's Type, distinguishes them.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"TickTree")]
  internal class TickTree : ProtocolMessage {
    private int m_ID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }
  }

  /// <summary>
  /// Has the same layout as TickTree; it is told apart only by container field 10.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"ResetTree")]
  internal class ResetTree : ProtocolMessage {
    private int m_ID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }
  }

  /// <summary>
  /// Has the same four-field layout as UpdateOverride. RemoveOverride carries only the TreeID and
  /// Name parts of it.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"AddOverride")]
  internal class AddOverride : ProtocolMessage {
    private int m_TreeID;
    private string m_Name;
    private int m_Value;
    private bool m_Enabled;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name = @"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get { return m_TreeID; }
      set { m_TreeID = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    /// <summary>
    /// A plain int, written as a varint like the other integer fields.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name = @"Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int Value
    {
      get { return m_Value; }
      set { m_Value = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true, Name = @"Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Enabled
    {
      get { return m_Enabled; }
      set { m_Enabled = value; }
    }
  }

  /// <summary>
  /// Carries just TreeID and Name, the two fields it shares with AddOverride and UpdateOverride. It
  /// has no Value or Enabled.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"RemoveOverride")]
  internal class RemoveOverride : ProtocolMessage {
    private int m_TreeID;
    private string m_Name;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get {return m_TreeID;}
      set {m_TreeID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get {return m_Name;}
      set {m_Name = value;}
    }
  }

  /// <summary>
  /// Matches AddOverride field for field. The two classes differ only in which container field
  /// holds them, 11 or 13.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"UpdateOverride")]
  internal class UpdateOverride : ProtocolMessage {
    private int m_TreeID;
    private string m_Name;
    private int m_Value;
    private bool m_Enabled;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name = @"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get { return m_TreeID; }
      set { m_TreeID = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name = @"Value", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int Value
    {
      get { return m_Value; }
      set { m_Value = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = true, Name = @"Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Enabled
    {
      get { return m_Enabled; }
      set { m_Enabled = value; }
    }
  }

  /// <summary>
  /// Has the one-int layout shared with TickTree; it is held in container field 14.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"RemoveTree")]
  internal class RemoveTree : ProtocolMessage {
    private int m_ID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }
  }

  /// <summary>
  /// Has the one-int layout shared with TickTree; it is held in container field 15.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"RemoveAgent")]
  internal class RemoveAgent : ProtocolMessage {
    private int m_ID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }
  }

  /// <summary>
  /// Has the one-int layout shared with TickTree; it is held in container field 21.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"RemoveCollection")]
  internal class RemoveCollection : ProtocolMessage {
    private int m_ID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ID
    {
      get {return m_ID;}
      set {m_ID = value;}
    }
  }

  /// <summary>
  /// Breakpoint messages pair a TreeID with a ComponentID. AddBreakPoint and RemoveBreakPoint have
  /// identical layouts, so only the container field, 16 or 17, separates them.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"AddBreakPoint")]
  internal class AddBreakPoint : ProtocolMessage {
    private int m_TreeID;
    private int m_ComponentID;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get {return m_TreeID;}
      set {m_TreeID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ComponentID
    {
      get {return m_ComponentID;}
      set {m_ComponentID = value;}
    }


  }

  [global::ProtoBuf.ProtoContractAttribute(Name = @"RemoveBreakPoint")]
  internal class RemoveBreakPoint : ProtocolMessage {
    private int m_TreeID;
    private int m_ComponentID;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name = @"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get { return m_TreeID; }
      set { m_TreeID = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name = @"ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ComponentID
    {
      get { return m_ComponentID; }
      set { m_ComponentID = value; }
    }
  }
  
    /// <summary>
    /// Adds a required Enabled flag as field 3 to the TreeID and ComponentID pair, so a false value
    /// is still written.
    /// </summary>
    [global::ProtoBuf.ProtoContractAttribute(Name = @"UpdateBreakPoint")]
  internal class UpdateBreakPoint : ProtocolMessage {
    private int m_TreeID;
    private int m_ComponentID;
    private bool m_Enabled;

    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"TreeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int TreeID
    {
      get {return m_TreeID;}
      set {m_TreeID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = true, Name=@"ComponentID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public int ComponentID
    {
      get {return m_ComponentID;}
      set {m_ComponentID = value;}
    }

    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = true, Name=@"Enabled", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool Enabled
    {
      get {return m_Enabled;}
      set {m_Enabled = value;}
    }
  }

  /// <summary>
  /// Carries a single long timestamp, expressed in DateTime ticks of 100 nanoseconds each.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"Ping")]
  internal class Ping : ProtocolMessage {
    private long m_Ticks;

    /// <summary>
    /// protobuf-net builds instances through this parameterless constructor when deserializing. A
    /// received Ping is therefore first stamped with the receiver's clock, and the Ticks value read
    /// from the stream then overwrites it through the setter.
    /// </summary>
    public Ping() {
      m_Ticks = System.DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Tick differences convert at 10,000,000 per second. A clock reading 5,000,000 ticks after the
    /// stamp means half a second has passed.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"Ticks", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public long Ticks
    {
      get {return m_Ticks;}
      set {m_Ticks = value;}
    }
  }

  /// <summary>
  /// The envelope has one optional field per message type plus a required Type at field 1. Payload
  /// field numbers do not follow declaration order: AddCollection is 19, UpdateCollection 20,
  /// RemoveCollection 21 and Ping 22. Any new payload needs a number no other field in this class
  /// uses.
  /// </summary>
  [global::ProtoBuf.ProtoContractAttribute(Name = @"MessageContainer")]
  internal class MessageContainer : ProtocolMessage {
    /// <summary>
    /// Only the Type setter changes this field, and every payload setter calls that setter when
    /// given a non-null value.
    /// </summary>
    private MessageType m_MessageType;
    private BroadcastAvailable m_BroadcastAvailable;
    private InitialStateEnd m_InitialStateEnd;
    private AddAgent m_AddAgent;
    private AddTree m_AddTree;
    private AddAgentTrees m_AddAgentTrees;
    private AddCollection m_AddCollection;
    private UpdateTree m_UpdateTree;
    private UpdateCollection m_UpdateCollection;
    private SetTreePlugged m_SetTreePlugged;
    private TickTree m_TickTree;
    private ResetTree m_ResetTree;
    private AddOverride m_AddOverride;
    private RemoveOverride m_RemoveOverride;
    private UpdateOverride m_UpdateOverride;
    private RemoveTree m_RemoveTree;
    private RemoveAgent m_RemoveAgent;
    private RemoveCollection m_RemoveCollection;
    private AddBreakPoint m_AddBreakPoint;
    private RemoveBreakPoint m_RemoveBreakPoint;
    private UpdateBreakPoint m_UpdateBreakPoint;
    private Ping m_Ping;

    /// <summary>
    /// Type is required, so it is always serialized. When reading, both this setter and the
    /// payload's own setter assign Type. A stream whose Type disagrees with its payload therefore
    /// ends with whichever assignment ran last.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name = @"Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public MessageType Type
    {
      get { return m_MessageType; }
      set { m_MessageType = value; }
    }

    [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"BroadcastAvailable", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public BroadcastAvailable BroadcastAvailable
    {
      get { return m_BroadcastAvailable; }
      set
      {
        m_BroadcastAvailable = value;
        // Only a non-null value updates Type. Assigning null clears the payload but leaves Type
        // naming it, so Message would then return null for that type.
        if (value != null)
        {
          Type = MessageType.BroadcastAvailable;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"InitialStateEnd", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public InitialStateEnd InitialStateEnd
    {
      get { return m_InitialStateEnd; }
      set
      {
        m_InitialStateEnd = value;
        if (value != null)
        {
          Type = MessageType.InitialStateEnd;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"AddAgent", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddAgent AddAgent
    {
      get { return m_AddAgent; }
      set
      {
        m_AddAgent = value;
        // Setting a second payload does not clear the first. Both stay non-null and are
        // serialized, and Type names whichever was assigned last.
        if (value != null)
        {
          Type = MessageType.AddAgent;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = @"AddTree", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddTree AddTree
    {
      get { return m_AddTree; }
      set
      {
        m_AddTree = value;
        if (value != null)
        {
          Type = MessageType.AddTree;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = @"AddAgentTrees", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddAgentTrees AddAgentTrees
    {
      get { return m_AddAgentTrees; }
      set
      {
        m_AddAgentTrees = value;
        if (value != null)
        {
          Type = MessageType.AddAgentTrees;
        }
      }
    }

    /// <summary>
    /// Field 19 sits out of sequence between 6 and 7 in declaration order. The number, not the
    /// position, is what the wire uses, so it has to stay 19.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(19, IsRequired = false, Name = @"AddCollection", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddCollection AddCollection
    {
      get { return m_AddCollection; }
      set
      {
        m_AddCollection = value;
        if (value != null)
        {
          Type = MessageType.AddCollection;
        }
      }
    }

    /// <summary>
    /// Only the outer UpdateTree is stored here. Any nested SubtreeUpdate travels inside it and
    /// does not change Type.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = @"UpdateTree", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpdateTree UpdateTree
    {
      get { return m_UpdateTree; }
      set
      {
        m_UpdateTree = value;
        if (value != null)
        {
          Type = MessageType.UpdateTree;
        }
      }
    }

    /// <summary>
    /// Field 20 comes after 19 (AddCollection), not after 7 (UpdateTree), despite where it is
    /// declared.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(20, IsRequired = false, Name = @"UpdateCollection", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpdateCollection UpdateCollection
    {
      get { return m_UpdateCollection; }
      set
      {
        m_UpdateCollection = value;
        if (value != null)
        {
          Type = MessageType.UpdateCollection;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name=@"SetTreePlugged", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public SetTreePlugged SetTreePlugged
    {
      get {return m_SetTreePlugged;}
      set
      {
        m_SetTreePlugged = value;
        if (value != null)
        {
          Type = MessageType.SetTreePlugged;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = @"TickTree", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public TickTree TickTree
    {
      get { return m_TickTree; }
      set
      {
        m_TickTree = value;
        if (value != null)
        {
          Type = MessageType.TickTree;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = @"ResetTree", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public ResetTree ResetTree
    {
      get { return m_ResetTree; }
      set
      {
        m_ResetTree = value;
        if (value != null)
        {
          Type = MessageType.ResetTree;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name = @"AddOverride", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddOverride AddOverride
    {
      get { return m_AddOverride; }
      set
      {
        m_AddOverride = value;
        if (value != null)
        {
          Type = MessageType.AddOverride;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name = @"RemoveOverride", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RemoveOverride RemoveOverride
    {
      get { return m_RemoveOverride; }
      set
      {
        m_RemoveOverride = value;
        if (value != null)
        {
          Type = MessageType.RemoveOverride;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name = @"UpdateOverride", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpdateOverride UpdateOverride
    {
      get { return m_UpdateOverride; }
      set
      {
        m_UpdateOverride = value;
        if (value != null)
        {
          Type = MessageType.UpdateOverride;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name = @"RemoveTree", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RemoveTree RemoveTree
    {
      get { return m_RemoveTree; }
      set
      {
        m_RemoveTree = value;
        if (value != null)
        {
          Type = MessageType.RemoveTree;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name = @"RemoveAgent", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RemoveAgent RemoveAgent
    {
      get { return m_RemoveAgent; }
      set
      {
        m_RemoveAgent = value;
        if (value != null)
        {
          Type = MessageType.RemoveAgent;
        }
      }
    }

    /// <summary>
    /// Field 21 continues the collection numbering that starts at 19.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(21, IsRequired = false, Name = @"RemoveCollection", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RemoveCollection RemoveCollection
    {
      get { return m_RemoveCollection; }
      set
      {
        m_RemoveCollection = value;
        if (value != null)
        {
          Type = MessageType.RemoveCollection;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = false, Name = @"AddBreakPoint", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public AddBreakPoint AddBreakPoint
    {
      get { return m_AddBreakPoint; }
      set
      {
        m_AddBreakPoint = value;
        if (value != null)
        {
          Type = MessageType.AddBreakPoint;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(17, IsRequired = false, Name = @"RemoveBreakPoint", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public RemoveBreakPoint RemoveBreakPoint
    {
      get { return m_RemoveBreakPoint; }
      set
      {
        m_RemoveBreakPoint = value;
        if (value != null)
        {
          Type = MessageType.RemoveBreakPoint;
        }
      }
    }

    [global::ProtoBuf.ProtoMemberAttribute(18, IsRequired = false, Name = @"UpdateBreakPoint", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public UpdateBreakPoint UpdateBreakPoint
    {
      get { return m_UpdateBreakPoint; }
      set
      {
        m_UpdateBreakPoint = value;
        if (value != null)
        {
          Type = MessageType.UpdateBreakPoint;
        }
      }
    }

    /// <summary>
    /// Field 22 is the highest number in use, so a new payload added after it would take 23 or
    /// later.
    /// </summary>
    [global::ProtoBuf.ProtoMemberAttribute(22, IsRequired = false, Name = @"Ping", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Ping Ping
    {
      get { return m_Ping; }
      set
      {
        m_Ping = value;
        if (value != null)
        {
          Type = MessageType.Ping;
        }
      }
    }

    /// <summary>
    /// Returns the payload that Type names, not the first non-null payload. The result is null if
    /// that property was set back to null after Type was recorded.
    /// </summary>
    public ProtocolMessage Message
    {
      get
      {
        // The order of the cases has no effect. Every type that Create accepts has a case here,
        // and the collection and Ping cases are grouped at the end.
        switch (Type)
        {
          case MessageType.BroadcastAvailable:
            return BroadcastAvailable;
          case MessageType.InitialStateEnd:
            return InitialStateEnd;
          case MessageType.AddAgent:
            return AddAgent;
          case MessageType.AddTree:
            return AddTree;
          case MessageType.AddAgentTrees:
            return AddAgentTrees;
          case MessageType.UpdateTree:
            return UpdateTree;
          case MessageType.SetTreePlugged:
            return SetTreePlugged;
          case MessageType.TickTree:
            return TickTree;
          case MessageType.ResetTree:
            return ResetTree;
          case MessageType.AddOverride:
            return AddOverride;
          case MessageType.RemoveOverride:
            return RemoveOverride;
          case MessageType.UpdateOverride:
            return UpdateOverride;
          case MessageType.RemoveTree:
            return RemoveTree;
          case MessageType.RemoveAgent:
            return RemoveAgent;
          case MessageType.AddBreakPoint:
            return AddBreakPoint;
          case MessageType.RemoveBreakPoint:
            return RemoveBreakPoint;
          case MessageType.UpdateBreakPoint:
            return UpdateBreakPoint;
          case MessageType.AddCollection:
            return AddCollection;
          case MessageType.UpdateCollection:
            return UpdateCollection;
          case MessageType.RemoveCollection:
            return RemoveCollection;
          case MessageType.Ping:
            return Ping;
          default:
            // Reached for any Type value that has no case above; the value appears in the
            // exception text.
            throw new System.ArgumentException("Unsupported message type: " + Type);
        }
      }
    }

    /// <summary>
    /// Wraps one message in a new container: it tests the runtime type against each payload type
    /// and assigns the first match, whose setter also sets Type. A null argument matches no is
    /// test, so the final branch's message.GetType() call throws NullReferenceException instead of
    /// ArgumentException.
    /// </summary>
    public static MessageContainer Create(ProtocolMessage message)
    {
      var container = new MessageContainer();
      // This check runs before the payload tests. MessageContainer is itself a ProtocolMessage,
      // and nesting is refused with its own message rather than falling to the generic
      // unsupported-type error.
      if (message is MessageContainer)
      {
        throw new System.ArgumentException("Message container cannot contain another message container");
      }
      // An is test also matches subclasses, so a type deriving from an earlier-tested class would
      // be routed to that earlier branch. Each class declared here derives directly from
      // ProtocolMessage.
      if (message is BroadcastAvailable)
      {
        // The cast cannot fail right after the matching is test, and the property setter records
        // MessageType.BroadcastAvailable.
        container.BroadcastAvailable = (BroadcastAvailable)message;
      }
      else if (message is InitialStateEnd)
      {
        container.InitialStateEnd = (InitialStateEnd)message;
      }
      else if (message is AddAgent)
      {
        container.AddAgent = (AddAgent)message;
      }
      else if (message is AddTree)
      {
        container.AddTree = (AddTree)message;
      }
      else if (message is AddAgentTrees)
      {
        container.AddAgentTrees = (AddAgentTrees)message;
      }
      else if (message is AddCollection)
      {
        container.AddCollection = (AddCollection)message;
      }
      else if (message is UpdateTree)
      {
        // Only the outer message decides the branch; a nested SubtreeUpdate is carried along
        // unchanged.
        container.UpdateTree = (UpdateTree)message;
      }
      else if (message is UpdateCollection)
      {
        container.UpdateCollection = (UpdateCollection)message;
      }
      else if (message is SetTreePlugged)
      {
        container.SetTreePlugged = (SetTreePlugged)message;
      }
      else if (message is TickTree)
      {
        container.TickTree = (TickTree)message;
      }
      else if (message is ResetTree)
      {
        container.ResetTree = (ResetTree)message;
      }
      else if (message is AddOverride)
      {
        container.AddOverride = (AddOverride)message;
      }
      else if (message is RemoveOverride)
      {
        container.RemoveOverride = (RemoveOverride)message;
      }
      else if (message is UpdateOverride)
      {
        container.UpdateOverride = (UpdateOverride)message;
      }
      else if (message is RemoveTree)
      {
        container.RemoveTree = (RemoveTree)message;
      }
      else if (message is RemoveAgent)
      {
        container.RemoveAgent = (RemoveAgent)message;
      }
      else if (message is RemoveCollection)
      {
        container.RemoveCollection = (RemoveCollection)message;
      }
      else if (message is AddBreakPoint)
      {
        container.AddBreakPoint = (AddBreakPoint)message;
      }
      else if (message is RemoveBreakPoint)
      {
        container.RemoveBreakPoint = (RemoveBreakPoint)message;
      }
      else if (message is UpdateBreakPoint)
      {
          container.UpdateBreakPoint = (UpdateBreakPoint)message;
      }
      else if (message is Ping)
      {
        container.Ping = (Ping)message;
      }
      else
      {
        // Reached only by a ProtocolMessage subclass with no branch above. A new message type
        // needs a branch here, a case in Message, a container property with an unused field
        // number, and a MessageType member.
        throw new System.ArgumentException("Unsupported message type: " + message.GetType().Name);
      }
      // A container returned from here has exactly one payload set and a Type that matches it.
      return container;
    }
  }
}
