/*
 * Inspector attribute that carries a prefix and a suffix string; the single-string constructor
 * fills one of them and leaves the other empty.
 */
using UnityEngine;

public class AffixAttribute : PropertyAttribute
{
    public AffixAttribute(string Suffix, bool PrefixInstead = false)
    {
        Prefix = (PrefixInstead) ? Suffix : string.Empty;
        this.Suffix = (PrefixInstead) ? string.Empty : Suffix;
    }
    public AffixAttribute(string Prefix, string Suffix)
    {
        this.Prefix = Prefix;
        this.Suffix = Suffix;
    }
    public string Prefix;
    public string Suffix;
}
