using UnityEngine;

/// <summary>
/// Marks an enum field as a set of flags, so the inspector shows one toggle per value instead of a
/// single choice. Layout and AlwaysExpanded are only read by the inspector drawer.
/// </summary>
public class EnumFlagsAttribute : PropertyAttribute
{
    public EnumFlagAttributeOption Layout;
    public bool AlwaysExpanded;

    public EnumFlagsAttribute() : this(EnumFlagAttributeOption.BestFit, false)
    {
    }

    public EnumFlagsAttribute(EnumFlagAttributeOption p_layout, bool p_alwaysExpanded)
    {
        Layout = p_layout;
        AlwaysExpanded = p_alwaysExpanded;
    }
}
