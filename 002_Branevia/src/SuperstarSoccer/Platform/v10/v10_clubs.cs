/*
 * Result types for club calls that add nothing to BaseResult.
 */
namespace Branevia.SuperstarSoccer.Platform.v10
{
    public class SetClubResult : BaseResult { }
    public class AddVictoryResult : BaseResult { }
}
