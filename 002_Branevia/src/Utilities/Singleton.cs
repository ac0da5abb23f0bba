/*
 * Provides five signal classes, taking zero to four arguments, and a lazily created Singleton<T>
 * with its exception type. Each signal keeps two multicast delegates: persistent listeners added
 * with AddListener, and one-shot listeners added with AddOnce that are dropped after the next
 * Dispatch. The generic signals repeat the parameterless one's logic with arguments passed
 * through, and GetTypes reports their type arguments. Singleton<T> builds its instance by
 * reflection through a non-public parameterless constructor on first access to Instance and caches
 * it until Release.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Branevia.Utilities
{
    public class BraneviaSignal
    {
        public BraneviaSignal()
        {

        }

        /// <summary>
        /// Starts as a no-op delegate that nothing removes, so the field is never null. Dispatch
        /// can invoke it without a check, and AddUnique can always read its invocation list.
        /// </summary>
        event Action m_listener = delegate{};
        /// <summary>
        /// Holds the one-shot listeners and is replaced with a fresh no-op after each Dispatch.
        /// </summary>
        event Action m_onceListener = delegate{};

        public void AddListener(Action p_callback)
        {
            // Registering the same method on the same target twice keeps one entry, because
            // delegate equality compares target and method.
            m_listener = AddUnique(m_listener, p_callback);
        }

        /// <summary>
        /// Duplicates are checked only within the one-shot list, so a callback added both here and
        /// with AddListener runs twice on the next Dispatch.
        /// </summary>
        public void AddOnce(Action p_callback)
        {
            m_onceListener = AddUnique(m_onceListener, p_callback);
        }

        /// <summary>
        /// Affects only persistent listeners; a one-shot callback stays until the next Dispatch
        /// runs it.
        /// </summary>
        public void RemoveListener(Action p_callback)
        {
            m_listener -= p_callback;
        }

        /// <summary>
        /// Always empty here; the generic signals list their type arguments in order.
        /// </summary>
        public List<Type> GetTypes()
        {
            var types = new List<Type>();
            return types;
        }

        /// <summary>
        /// Persistent listeners run before one-shot ones, and the reset comes last. An exception
        /// from any listener skips the reset, so the one-shot listeners stay. A callback added with
        /// AddOnce by a one-shot listener during Dispatch is discarded by the reset without
        /// running.
        /// </summary>
        public void Dispatch()
        {
            m_listener();
            m_onceListener();
            m_onceListener = delegate{};
        }

        /// <summary>
        /// Delegates are immutable, so this returns a new combined delegate that the caller must
        /// store back into the field.
        /// </summary>
        Action AddUnique(Action listeners, Action callback)
        {
            if (!listeners.GetInvocationList().Contains(callback))
            {
                listeners += callback;
            }

            return listeners;
        }
    }

    /// <summary>
    /// Behaves like the parameterless signal, with one argument passed to every listener.
    /// </summary>
    public class BraneviaSignal<T>
    {
        public BraneviaSignal()
        {

        }

        event Action<T> m_listener = delegate{};
        event Action<T> m_onceListener = delegate{};

        public void AddListener(Action<T> p_callback)
        {
            m_listener = AddUnique(m_listener, p_callback);
        }

        public void AddOnce(Action<T> p_callback)
        {
            m_onceListener = AddUnique(m_onceListener, p_callback);
        }

        public void RemoveListener(Action<T> p_callback)
        {
            m_listener -= p_callback;
        }

        public List<Type> GetTypes()
        {
            var types = new List<Type>();
            types.Add(typeof(T));
            return types;
        }

        public void Dispatch(T p_type1)
        {
            m_listener(p_type1);
            m_onceListener(p_type1);
            m_onceListener = delegate{};
        }

        Action<T> AddUnique(Action<T> listeners, Action<T> callback)
        {
            if (!listeners.GetInvocationList().Contains(callback))
            {
                listeners += callback;
            }

            return listeners;
        }
    }

    /// <summary>
    /// Uses the same pattern with two arguments, given to listeners in declaration order.
    /// </summary>
    public class BraneviaSignal<T, U>
    {
        public BraneviaSignal()
        {

        }

        event Action<T, U> m_listener = delegate{};
        event Action<T, U> m_onceListener = delegate{};

        public void AddListener(Action<T, U> p_callback)
        {
            m_listener = AddUnique(m_listener, p_callback);
        }

        public void AddOnce(Action<T, U> p_callback)
        {
            m_onceListener = AddUnique(m_onceListener, p_callback);
        }

        public void RemoveListener(Action<T, U> p_callback)
        {
            m_listener -= p_callback;
        }

        public List<Type> GetTypes()
        {
            var types = new List<Type>();
            types.Add(typeof(T));
            types.Add(typeof(U));
            return types;
        }

        public void Dispatch(T p_type1, U p_type2)
        {
            m_listener(p_type1, p_type2);
            m_onceListener(p_type1, p_type2);
            m_onceListener = delegate{};
        }

        Action<T, U> AddUnique(Action<T, U> listeners, Action<T, U> callback)
        {
            if (!listeners.GetInvocationList().Contains(callback))
            {
                listeners += callback;
            }

            return listeners;
        }
    }

    /// <summary>
    /// Uses the same pattern with three arguments.
    /// </summary>
    public class BraneviaSignal<T, U, V>
    {
        public BraneviaSignal()
        {

        }

        event Action<T, U, V> m_listener = delegate{};
        event Action<T, U, V> m_onceListener = delegate{};

        public void AddListener(Action<T, U, V> p_callback)
        {
            m_listener = AddUnique(m_listener, p_callback);
        }

        public void AddOnce(Action<T, U, V> p_callback)
        {
            m_onceListener = AddUnique(m_onceListener, p_callback);
        }

        public void RemoveListener(Action<T, U, V> p_callback)
        {
            m_listener -= p_callback;
        }

        public List<Type> GetTypes()
        {
            var types = new List<Type>();
            types.Add(typeof(T));
            types.Add(typeof(U));
            types.Add(typeof(V));
            return types;
        }

        public void Dispatch(T p_type1, U p_type2, V p_type3)
        {
            m_listener(p_type1, p_type2, p_type3);
            m_onceListener(p_type1, p_type2, p_type3);
            m_onceListener = delegate{};
        }

        Action<T, U, V> AddUnique(Action<T, U, V> listeners, Action<T, U, V> callback)
        {
            if (!listeners.GetInvocationList().Contains(callback))
            {
                listeners += callback;
            }

            return listeners;
        }
    }

    /// <summary>
    /// Uses the same pattern with four arguments.
    /// </summary>
    public class BraneviaSignal<T, U, V, W>
    {
        public BraneviaSignal()
        {

        }

        event Action<T, U, V, W> m_listener = delegate{};
        event Action<T, U, V, W> m_onceListener = delegate{};

        public void AddListener(Action<T, U, V, W> p_callback)
        {
            m_listener = AddUnique(m_listener, p_callback);
        }

        public void AddOnce(Action<T, U, V, W> p_callback)
        {
            m_onceListener = AddUnique(m_onceListener, p_callback);
        }

        public void RemoveListener(Action<T, U, V, W> p_callback)
        {
            m_listener -= p_callback;
        }

        public List<Type> GetTypes()
        {
            var types = new List<Type>();
            types.Add(typeof(T));
            types.Add(typeof(U));
            types.Add(typeof(V));
            types.Add(typeof(W));
            return types;
        }

        public void Dispatch(T p_type1, U p_type2, V p_type3, W p_type4)
        {
            m_listener(p_type1, p_type2, p_type3, p_type4);
            m_onceListener(p_type1, p_type2, p_type3, p_type4);
            m_onceListener = delegate{};
        }

        Action<T, U, V, W> AddUnique(Action<T, U, V, W> listeners, Action<T, U, V, W> callback)
        {
            if (!listeners.GetInvocationList().Contains(callback))
            {
                listeners += callback;
            }

            return listeners;
        }
    }

    /// <summary>
    /// Holds one instance per type argument, because each closed generic type has its own static
    /// field.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        private static T m_instance;
        
        public static T Instance
        {
            get
            {
                if (m_instance == null)
                {
                    System.Reflection.ConstructorInfo constructor = null;
                    try
                    {
                        // Without the Public flag, only non-public parameterless instance
                        // constructors are found, so a type with just a public constructor fails
                        // the next check.
                        constructor = typeof(T).GetConstructor(
                            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                            null,
                            new Type[0],
                            null);
                    }
                    catch (System.Exception exception)
                    {
                        // Reflection failures surface as SingletonException, with the original as
                        // the inner exception.
                        throw new SingletonException(exception);
                    }

                    // Rejects a missing constructor or one that is internal; private, protected
                    // and combined forms pass.
                    if (constructor == null || constructor.IsAssembly)
                    {
                        throw new SingletonException(string.Format(
                            "A private or protected constructor is missing for '{0}'.",
                            typeof(T).Name));
                    }
                        
                    // Caches the result, so later reads return it without reflection until
                    // Release.
                    m_instance = (T)constructor.Invoke(null);
                }
                                                
                return m_instance;
            }            
        }

        /// <summary>
        /// Clears only the cached reference and does not dispose the old object; the next read of
        /// Instance builds a new one.
        /// </summary>
        public static void Release()
        {
            if (m_instance != null)
            {
                m_instance = null;
            }
        }
    }
    
    /// <summary>
    /// Wraps setup failures from Singleton&lt;T&gt;; the constructors mirror those of
    /// System.Exception.
    /// </summary>
    public class SingletonException : System.Exception
    {
        public SingletonException()
        {
        }
        
        public SingletonException(string message)
            : base(message)
        {
        }
        
        public SingletonException(System.Exception innerException)
            : base(null, innerException)
        {
        }
        
        public SingletonException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
