/*
 * Binds TriggerableManager to SoundTriggerable owners and SoundEventInfo events.
 */
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Sound
{
    public class GenericSoundManager : TriggerableManager<SoundTriggerable, SoundEventInfo>
    {
    }
}
