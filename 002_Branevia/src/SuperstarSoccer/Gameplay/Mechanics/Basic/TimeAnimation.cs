using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
    /// <summary>
    /// Sets the actor's animation speed for as long as this mechanic runs and puts it back to 1 on
    /// finish.
    /// </summary>
    public class TimeAnimation : BaseMechanic
    {
        /// <summary>
        /// Stores the duration of the animation, in seconds.
        /// </summary>
        public float Duration;
        
        /// <summary>
        /// Stores the original length of the animation, in seconds
        /// </summary>
        public float OriginalClipLength;
        
        /// <summary>
        /// Stores the speed to play this animation in.
        /// </summary>
        public float Speed;

        /// <summary>
        /// Custom logic for executing this mechanic.
        /// </summary>
        protected override void CustomExecute()
        {
            // A Speed of zero means it is derived from clip length and duration. Example: 1.2 s
            // clip over 0.6 s gives 2.
            if (Speed == 0 && OriginalClipLength > 0 && Duration > 0)
            {
                Speed = OriginalClipLength / Duration;
            }
            
            // The 0.1 floor keeps a zero or negative speed from freezing or reversing the
            // animation.
            Actor.PlayerAnimation.SetAnimationSpeed(Mathf.Max(Speed, 0.1f));
        }

        /// <summary>
        /// Custom logic for finishing this mechanic.
        /// </summary>
        protected override void CustomFinish()
        {
            Actor.PlayerAnimation.SetAnimationSpeed(1);
        }
    }
}
