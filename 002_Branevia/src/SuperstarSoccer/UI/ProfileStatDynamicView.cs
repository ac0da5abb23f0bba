using Branevia.SuperstarSoccer.UI.Ingame.Component;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI
{
	/// <summary>
	/// Shows one profile number (coins, XP) and follows the profile: when the stored value
	/// changes, the display rolls from the value it shows to the new one. A show without hold
	/// hides itself again once the value has rolled and HideDelay has passed.
	/// </summary>
	public abstract class ProfileStatDynamicView : MonoBehaviourWithAnimator
	{
		public RollingValueComponent RollingLabel;
		public float HideDelay = 2.0f;

		protected int _currentValue;
		protected int _profileValue;

		private bool _started;
		private bool _isShowing;
		private bool _hold;
		private float _hideTime;

		protected abstract int GetProfileStatValue();

		/// <summary>
		/// Shows _currentValue at once.
		/// </summary>
		protected virtual void StartValue()
		{
			RollingLabel.SetValueInstant(_currentValue);
		}

		/// <summary>
		/// Rolls the display from _currentValue to _profileValue.
		/// </summary>
		protected virtual void StartValueUpdate()
		{
			RollingLabel.SetValue(_profileValue, _currentValue);
		}

		public void StartShow(bool hold = false)
		{
			_hold = hold;
			_hideTime = Time.unscaledTime + HideDelay;
			_isShowing = true;
			_animator.SetBool("Show", true);
		}

		public void StartHide()
		{
			_isShowing = false;
			_animator.SetBool("Show", false);
		}

		protected virtual void Update()
		{
			_profileValue = GetProfileStatValue();

			// The first frame takes the stored value as it is; only later changes roll.
			if (!_started)
			{
				_started = true;
				_currentValue = _profileValue;
				StartValue();
				return;
			}

			// A roll keeps the view up: it hides HideDelay after the last rolling frame.
			if (RollingLabel.IsRolling)
			{
				_hideTime = Time.unscaledTime + HideDelay;
			}
			else if (_profileValue != _currentValue)
			{
				StartValueUpdate();
				_currentValue = _profileValue;
				_hideTime = Time.unscaledTime + HideDelay;
			}
			else if (_isShowing && !_hold && Time.unscaledTime >= _hideTime)
			{
				StartHide();
			}
		}
	}
}
