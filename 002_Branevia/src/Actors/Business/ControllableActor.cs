using System.Collections.Generic;
using Branevia.Actors.Presentation;
using Branevia.Input.Command;
using Branevia.Input.Logical;
using Branevia.Module;
using Branevia.Module.Business;

namespace Branevia.Actors.Business
{
    /// <summary>
    /// An actor that is driven by input commands: commands are queued through AddCommand and
    /// consumed by its modules (a ControllableFsm processes and clears the queue each Update).
    /// Controller modules are kept in a ModuleHolder and updated with the actor.
    /// </summary>
    public abstract class ControllableActor : IActor, IControllable
    {
        private ModuleHolder<IControllerModule> m_controllerModules = new ModuleHolder<IControllerModule>();
        private Queue<IInputCommand> m_commandQueue = new Queue<IInputCommand>();

        public abstract IActorView View { get; }

        public Queue<IInputCommand> CommandQueue
        {
            get { return m_commandQueue; }
        }

        public void AddCommand(IInputCommand p_command)
        {
            m_commandQueue.Enqueue(p_command);
        }

        public T AddControllerModule<T>() where T : IControllerModule, new()
        {
            T module = new T();
            module.Init(this);
            m_controllerModules.AddModule(module);
            return module;
        }

        public T GetControllerModule<T>() where T : IControllerModule
        {
            return m_controllerModules.GetModule<T>();
        }

        public T[] GetControllerModules<T>() where T : IControllerModule
        {
            return m_controllerModules.GetModules<T>();
        }

        public abstract void CreateDefaultControllerModules();

        public virtual void Update()
        {
            m_controllerModules.Update();
        }

        public virtual void Destroy()
        {
            m_controllerModules.Destroy();
            m_commandQueue.Clear();
        }
    }
}
