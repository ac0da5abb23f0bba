/*
 * Owns a group of modules and keeps a second list of those that implement IUpdatable, forwarding
 * Update to them in insertion order. Each added module's destroy signal is wired to RemoveModule,
 * so a module destroyed on its own leaves both lists. Destroy tears down every module and then
 * sets both lists to null. A second Destroy returns at the null check.
 */
using System.Collections.Generic;
using Branevia.Engine.Events;
using Branevia.Module.Signals;

namespace Branevia.Module
{
    /// <summary>
    /// Holds a bunch of modules of the same type.
    /// </summary>
    public class ModuleHolder<T> : IDestructable, IUpdatable where T:IModule
    {
        #region Members
        private List<T>                 m_modules;
        private List<IUpdatable>        m_updatableModules;
        #endregion

        #region Getters/Setters

        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ModuleHolder()
        {
            this.m_modules = new List<T>();
            this.m_updatableModules = new List<IUpdatable>();
        }
        #endregion

        #region Implementation

        public void Update()
        {
            // Count is read once before looping, so a module added during Update is first updated
            // on the next call.
            for (int i = 0, l = this.m_updatableModules.Count; i < l; i++)
            {
                this.m_updatableModules[i].Update();
            }
        }

        public void Destroy()
        {
            if (this.m_modules == null)
            {
                return;
            }

            for (int i = this.m_modules.Count - 1; i >= 0; i--)
            {
                // Each module's destroy signal calls RemoveModule, which removes from m_modules, so
                // the loop runs backwards.
                this.m_modules[i].Destroy();
            }

            this.m_modules.Clear();
            this.m_modules = null;

            this.m_updatableModules.Clear();
            this.m_updatableModules = null;
        }

        public void AddModule(T p_module)
        {
            this.m_modules.Add(p_module);
            // This listener keeps both lists in step when a module is destroyed from elsewhere.
            p_module.OnDestroySignal.AddListener(RemoveModule);

            if (p_module is IUpdatable)
            {
                this.m_updatableModules.Add(p_module as IUpdatable);
            }
        }

        /// <summary>
        /// Returns the first module, in insertion order, that is a P. If none is, it returns
        /// default(P), which is null for reference types.
        /// </summary>
        public P GetModule<P>() where P : T
        {
            P module = default(P);
            for (int i = 0; i < this.m_modules.Count; i++)
            {
                T p = this.m_modules[i];
                if (p is P)
                {
                    module = (P)p;
                    break;
                }
            }
            return module;
        }

        /// <summary>
        /// Always returns a new array, which is empty when nothing matches.
        /// </summary>
        public P[] GetModules<P>() where P : T
        {
            List<P> modules = new List<P>();
            for (int i = 0; i < this.m_modules.Count; i++)
            {
                T p = this.m_modules[i];
                if (p is P)
                {
                    modules.Add((P)p);
                }
            }
            return modules.ToArray();
        }

        private void RemoveModule(IModule p_module)
        {
            // Unsubscribes first so this holder stops receiving the module's signal.
            p_module.OnDestroySignal.RemoveListener(RemoveModule);

            if (p_module is T)
            {
                // Both m_modules and m_updatableModules drop the entry.
                this.m_modules.Remove((T)p_module);
                // For a module that is not IUpdatable the argument is null, and List.Remove finds
                // nothing.
                this.m_updatableModules.Remove(p_module as IUpdatable);
            }
        }
        #endregion
    }
}
