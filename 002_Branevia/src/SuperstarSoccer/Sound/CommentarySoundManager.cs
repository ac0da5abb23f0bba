/*
 * Adds no members and behaves exactly as its GenericSoundManager base.
 */
namespace Branevia.SuperstarSoccer.Sound
{
    public class CommentarySoundManager : GenericSoundManager
    {
    }
}
