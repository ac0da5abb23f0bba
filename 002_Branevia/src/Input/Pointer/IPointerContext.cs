using System.Collections.ObjectModel;
using Branevia.Input.Pointer.Presentation;

namespace Branevia.Input.Pointer
{
    /// <summary>
    /// A pointer interaction mode keyed by an enum-like T, handled by PointerContextManager.
    /// </summary>
    public interface IPointerContext<T> where T : System.IConvertible
    {
        /// <summary>
        /// Ordering used to decide which interactable gets input first; filled by
        /// PopulatePriorityList.
        /// </summary>
        ReadOnlyCollection<int> PriorityMapping { get; }

        T ContextType { get; }

        void Init(PointerContextManager<T> p_parentManager);

        void PopulatePriorityList();

        /// <summary>
        /// OnEnter and OnExit bracket the time this context is active in its manager.
        /// </summary>
        void OnEnter();

        void OnExit();

        /// <param name="p_subject">The item that is currently being interacted with. Never null.</param>
        /// <returns>Whether or not this PointerContext did something with the triggered event.</returns>
        bool OnInputEvent(PointerInputEvent p_event, PointerInteractionBehaviour p_subject);
    }
}
