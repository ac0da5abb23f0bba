/*
 * Lets the character's sound event dispatcher ask about actor state, and at start attaches a copy
 * of the model's character audio group prefab under the character.
 */
using Branevia.SuperstarSoccer.Actor;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    public class CharacterSounds : ActorComponent<CharacterActor>
    {
        enum CharacterSoundConditions
        {
            None,
            HasBall
        }

        /// <summary>
        /// Maps the dispatcher's integer to a condition. For HasBall the actor's current value is
        /// written out and true is returned, while None or any unknown number gives false with a
        /// false value.
        /// </summary>
        private bool EvaluateCondition(int p_condition, out bool p_value)
        {
            var condition = (CharacterSoundConditions)p_condition;
            switch (condition)
            {
                case CharacterSoundConditions.HasBall:
                    p_value = Actor.HasBall;
                    return true;
            }

            p_value = false;
            return false;
        }

        private void Start()
        {
            var soundDispatcher = GetComponentInChildren<SoundEventDispatcher>();
            if (soundDispatcher != null)
            {
                soundDispatcher.AddConditionListener(EvaluateCondition);
            }

            if (Actor.ModelInfo.CharacterAudioGroups != null)
            {
                var characterAudioGroup = Instantiate(Actor.ModelInfo.CharacterAudioGroups);
                characterAudioGroup.transform.parent = transform;
            }
        }
    }
}
