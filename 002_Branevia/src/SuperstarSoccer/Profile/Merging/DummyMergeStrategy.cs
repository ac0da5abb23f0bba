/*
 * Implements a merge strategy that always returns the left profile unchanged and ignores the right
 * one. It reports that it does not support in-place merging.
 */
namespace Branevia.SuperstarSoccer.Profile.Merging
{
    public class DummyMergeStrategy<TProfile> : IMergeStrategy<TProfile> where TProfile : class
    {
        public bool SupportsInPlaceMerging { get { return false; } }

        public TProfile Merge(TProfile p_lhs, TProfile p_rhs)
        {
            return p_lhs;
        }
    }
}
