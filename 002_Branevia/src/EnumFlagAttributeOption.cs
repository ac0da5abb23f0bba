/// <summary>
/// Layout choices: horizontal, vertical or best fit.
/// </summary>
public enum EnumFlagAttributeOption
{
    Horizontal,
    Vertical,
    BestFit
}
