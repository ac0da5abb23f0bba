/*
 * Shows a profile's experience as a level number, a level maximum and a slider, and animates
 * gains. StartValue shows the stored XP at once, and StartValueUpdate then adds the difference to
 * the profile value through a coroutine. The coroutine fills the bar one level at a time, waiting
 * for the rolling label to finish each segment before adding it to the total. Subclasses supply
 * the level curve and the level-up signal, while a looping sound rises in pitch as the bar fills.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using Branevia.Sound;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public abstract class BaseXPStatComponent : ProfileStatDynamicView
    {
        public Text LevelNumberLabel;
        public Text TotalXPLabel;
        public Slider XPSlider;

        [Header("Testing")]
        public bool TestAddXPNow;

        /// <summary>
        /// Total XP across all levels; UpdateXPValues derives the level, in-level XP and level
        /// maximum from it.
        /// </summary>
        protected int _currentXP;
        int _currentLevel;
        int _currentLevelXP;
        int _currentLevelMaxXP;
        PlayingSound _sfx;

        protected abstract int GetLevelForXP(int p_xp, out int p_currentLevelXP, out int p_currentLevelMaxXP);
        protected abstract void DispatchLevelUpSignal(int pLevel);

		public float MinPitchForDeliverAudio = 1.0f;
		public float MaxPitchForDeliverAudio = 1.4f;

        /// <summary>
        /// Returns 0 when the level maximum is zero, avoiding a division by zero.
        /// </summary>
        public float CurrentNormalizedValue { get { return (_currentLevelMaxXP < .001f) ? 0.0f : ((float)_currentLevelXP / (float)_currentLevelMaxXP); } }

        protected void UpdateXPValues()
        {
            // Recomputes the level fields from the total XP and shows them without animation.
            _currentLevel = GetLevelForXP(_currentXP, out _currentLevelXP, out _currentLevelMaxXP);
            LevelNumberLabel.text = _currentLevel.ToString();
            TotalXPLabel.text = "/" + _currentLevelMaxXP.ToString();

            RollingLabel.SetValueInstant(_currentLevelXP);
            XPSlider.value = (float)_currentLevelXP / (float)_currentLevelMaxXP;
        }

        public int TestXPToAdd = 350;


        public void AddXP(int p_xpAmount, Action<float> p_normalizedValueCallback = null, Action p_endCallback = null)
        {
            StartCoroutine(AddXPRoutine(p_xpAmount, p_normalizedValueCallback, p_endCallback));
        }

        /// <summary>
        /// Fills the bar one level at a time. A level-up fires whenever the bar is filled,
        /// including an exact fill.
        /// </summary>
        IEnumerator AddXPRoutine(int p_xpAmount, Action<float> p_normalizedValueCallback, Action p_endCallback)
        {
            // A looping sound whose starting pitch is set from the current fill; one still looping
            // from an earlier call is stopped, as its handle is replaced.
            _sfx.Stop();
            _sfx = DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_loop", loop:true);
            _sfx.SetPitch(Mathf.Lerp(MinPitchForDeliverAudio, MaxPitchForDeliverAudio, XPSlider.value));

            // Zero or a negative amount skips the loop; the end callback still runs.
            int xpRemaining = p_xpAmount;
            while (xpRemaining > 0)
            {
                UpdateXPValues();

                // Each pass fills at most to the end of the current level. With 800 of 1000 and
                // 350 to add, the first pass adds 200 and levels up. The next pass recomputes from
                // the new total and adds the remaining 150.
                int xpToLevelUp = _currentLevelMaxXP - _currentLevelXP;

                int xpToAdd = Mathf.Min(xpRemaining, xpToLevelUp);
                xpRemaining -= xpToAdd;
                _currentLevelXP += xpToAdd;

                // Each rolled value moves the slider, retunes the sound's pitch and is passed to
                // the caller's callback.
                RollingLabel.SetValue(_currentLevelXP, (x) => 
                {
                    XPSlider.value = x / _currentLevelMaxXP;

                    OnNormalizedValueUpdate(XPSlider.value);

                    if (p_normalizedValueCallback != null)
                        p_normalizedValueCallback(XPSlider.value);
                });
                 
                while (RollingLabel.IsRolling)
                    yield return null;

                // The total is updated only after the roll finishes, so the next UpdateXPValues
                // sees the new total.
                _currentXP += xpToAdd;

                if (_currentLevelXP >= _currentLevelMaxXP)
                {
                    OnLevelUp(_currentLevel + 1);
                }
            }

            if (p_endCallback != null)
                p_endCallback();

            _sfx.Stop();
        }

        void OnNormalizedValueUpdate(float pNormalizedValue)
        {
            // With the default range, a half-full bar plays at pitch 1.2.
            _sfx.SetPitch(Mathf.Lerp(MinPitchForDeliverAudio, MaxPitchForDeliverAudio, pNormalizedValue));
        }
        void OnLevelUp(int pLevel)
        {
            DoctorAudio.Play("sfx_ui_ingame_specialready");
            DispatchLevelUpSignal(pLevel);

            _animator.SetTrigger("LevelUp");
        }

        protected override void Update()
        {
            base.Update();

            // An inspector toggle for testing: ticking it adds TestXPToAdd once and then clears
            // itself.
            if (TestAddXPNow)
            {
                TestAddXPNow = false;
                AddXP(TestXPToAdd);
            }
        }

        // A coroutine ended with the object never reaches its own Stop, so its looping sound is
        // stopped here.
        void OnDestroy()
        {
            _sfx.Stop();
        }

        protected override void StartValue()
        {
            _currentXP = _currentValue;
            UpdateXPValues();
        }

        protected override void StartValueUpdate()
        {
            // Animates from the shown XP up to the profile's value; a lower profile value adds
            // nothing.
            AddXP(_profileValue - _currentXP);
        }
    }
}
