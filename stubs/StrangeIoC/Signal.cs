// Stand-in for StrangeIoC (strange.extensions.signal.impl): typed signals with plain Action listeners.
using System;

namespace strange.extensions.signal.impl
{
	/// <summary>
	/// Holds the listeners of a signal. A callback is held once however often it is added; Dispatch
	/// calls the listeners as they were when it started, so a listener may add or remove listeners;
	/// once-listeners are dropped before they are called.
	/// </summary>
	public class BaseSignal
	{
		private Delegate m_listener;
		private Delegate m_onceListener;

		protected void AddCallback(Delegate p_callback)
		{
			m_listener = AddUnique(m_listener, p_callback);
		}

		protected void AddOnceCallback(Delegate p_callback)
		{
			m_onceListener = AddUnique(m_onceListener, p_callback);
		}

		protected void RemoveCallback(Delegate p_callback)
		{
			m_listener = Delegate.Remove(m_listener, p_callback);
			m_onceListener = Delegate.Remove(m_onceListener, p_callback);
		}

		public void Clear()
		{
			m_listener = null;
			m_onceListener = null;
		}

		protected Delegate TakeListeners()
		{
			Delegate listeners = Delegate.Combine(m_listener, m_onceListener);
			m_onceListener = null;
			return listeners;
		}

		private static Delegate AddUnique(Delegate p_listeners, Delegate p_callback)
		{
			if (p_listeners != null && Array.IndexOf(p_listeners.GetInvocationList(), p_callback) >= 0)
			{
				return p_listeners;
			}
			return Delegate.Combine(p_listeners, p_callback);
		}
	}

	public class Signal : BaseSignal
	{
		public void AddListener(Action p_callback)
		{
			AddCallback(p_callback);
		}

		public void AddOnce(Action p_callback)
		{
			AddOnceCallback(p_callback);
		}

		public void RemoveListener(Action p_callback)
		{
			RemoveCallback(p_callback);
		}

		public void Dispatch()
		{
			Action listeners = (Action)TakeListeners();
			if (listeners != null)
			{
				listeners();
			}
		}
	}

	public class Signal<T> : BaseSignal
	{
		public void AddListener(Action<T> p_callback)
		{
			AddCallback(p_callback);
		}

		public void AddOnce(Action<T> p_callback)
		{
			AddOnceCallback(p_callback);
		}

		public void RemoveListener(Action<T> p_callback)
		{
			RemoveCallback(p_callback);
		}

		public void Dispatch(T p_type1)
		{
			Action<T> listeners = (Action<T>)TakeListeners();
			if (listeners != null)
			{
				listeners(p_type1);
			}
		}
	}

	/// <summary>
	/// Unlike StrangeIoC, the two-, three- and four-argument signals here have no AddOnce.
	/// </summary>
	public class Signal<T, U> : BaseSignal
	{
		public void AddListener(Action<T, U> p_callback)
		{
			AddCallback(p_callback);
		}

		public void RemoveListener(Action<T, U> p_callback)
		{
			RemoveCallback(p_callback);
		}

		public void Dispatch(T p_type1, U p_type2)
		{
			Action<T, U> listeners = (Action<T, U>)TakeListeners();
			if (listeners != null)
			{
				listeners(p_type1, p_type2);
			}
		}
	}

	public class Signal<T, U, V> : BaseSignal
	{
		public void AddListener(Action<T, U, V> p_callback)
		{
			AddCallback(p_callback);
		}

		public void RemoveListener(Action<T, U, V> p_callback)
		{
			RemoveCallback(p_callback);
		}

		public void Dispatch(T p_type1, U p_type2, V p_type3)
		{
			Action<T, U, V> listeners = (Action<T, U, V>)TakeListeners();
			if (listeners != null)
			{
				listeners(p_type1, p_type2, p_type3);
			}
		}
	}

	public class Signal<T, U, V, W> : BaseSignal
	{
		public void AddListener(Action<T, U, V, W> p_callback)
		{
			AddCallback(p_callback);
		}

		public void RemoveListener(Action<T, U, V, W> p_callback)
		{
			RemoveCallback(p_callback);
		}

		public void Dispatch(T p_type1, U p_type2, V p_type3, W p_type4)
		{
			Action<T, U, V, W> listeners = (Action<T, U, V, W>)TakeListeners();
			if (listeners != null)
			{
				listeners(p_type1, p_type2, p_type3, p_type4);
			}
		}
	}
}
