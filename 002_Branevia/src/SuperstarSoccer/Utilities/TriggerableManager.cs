using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Environment;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    /// <summary>
    /// An object containing data on a triggered event.
    /// </summary>
    public abstract class TriggeredEventInfo
    {
        /// <summary>
        /// The parent from which the event was triggered.
        /// </summary>
        public EventTriggerable Parent;

        /// <summary>
        /// This is called when an event is completed.  You will usually call this at the end of the event if it does not Halt.
        /// </summary>
        public Action<TriggeredEventInfo> OnEventHandled;

        protected TriggeredEventInfo(EventTriggerable p_parent)
        {
            Parent = p_parent;
        }

        /// <summary>
        /// Executes the event.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Halts the event.
        /// </summary>
        public abstract void Halt();

        /// <summary>
        /// Call this for FinishEvent to happen.
        /// </summary>
        protected void FinishEvent()
        {
            // The manager replaces this handler before Execute. With no handler, finishing does
            // nothing.
            if (OnEventHandled != null)
                OnEventHandled(this);
        }
    }

    /// <summary>
    /// Stores data about a specific action that occurs when a scene trigger occurs.
    /// </summary>
    [Serializable]
    public abstract class EventTriggerable
    {
        /// <summary>
        /// Which scene trigger in the level will cause this action to fire.
        /// </summary>
        public SceneTrigger EventTrigger;

        /// <summary>
        /// Determines whether or not this event will ever occur when the selected trigger happens.  Useful for randomOverride moments, such as a goalie diving.
        /// </summary>
        [Range(0, 1)]
        public float TriggerChance = 1f;

        /// <summary>
        /// Waits n seconds, then gives up.  Use 0f or negative for "Wait forever".
        /// </summary>
        [Tooltip("n <= 0f: Waits forever\nn > 0f: Waits n seconds, then gives up")]
        public float QueueTimeout;

        /// <summary>
        /// Flags. The default has both Enqueue and Interrupt.
        /// </summary>
        [EnumFlags]
        public ETriggerPolicy TriggerPolicy = ETriggerPolicy.Enqueue | ETriggerPolicy.Interrupt;

        /// <summary>
        /// Events with higher priority will be put at the front of the queue.
        /// </summary>
        public int Priority;

        /// <summary>
        /// Checks if this event should occur.
        /// </summary>
        /// <param name="p_data">Extra data that comes with the SceneTrigger.</param>
        /// <returns>Whether or not the event is valid.</returns>
        public abstract bool WillTrigger(SceneTriggerData p_data);

        /// <summary>
        /// Streamlines handling this event.
        /// </summary>
        /// <param name="p_data"></param>
        /// <returns></returns>
        public abstract TriggeredEventInfo GetTriggeredEvent(SceneTriggerData p_data);

        public bool HasPolicy(ETriggerPolicy p_policy)
        {
            // True only when every bit in p_policy is set. Passing no flags returns true.
            return (TriggerPolicy & p_policy) == p_policy;
        }
    }

    /// <summary>
    /// Manages a set of triggered events that are attached to scene trigger volumes.
    /// </summary>
    public abstract class TriggerableManager<TTriggerable, TEventInfo> : MonoBehaviour
        where TTriggerable : EventTriggerable
        where TEventInfo : TriggeredEventInfo
    {
        /// <summary>
        /// For one scene trigger, entries are evaluated in list order.
        /// </summary>
        public List<TTriggerable> Triggers = new List<TTriggerable>();

        /// <summary>
        /// A list of events that have been fed through to the user, but who have not told us that they're done yet.
        /// </summary>
        private List<TEventInfo> m_unqueuedEvents = new List<TEventInfo>();

        /// <summary>
        /// A queue of all events that have been selected to be fed to the user.
        /// </summary>
        private List<QueuedTriggerable> m_triggerQueue = new List<QueuedTriggerable>();

        /// <summary>
        /// The active queued event we're currently interacting with.
        /// </summary>
        private TEventInfo m_activeQueuedEvent;

        private void OnEnable()
        {
            // Listens only while enabled. Scene triggers fired while disabled are ignored, but
            // already queued entries remain.
            Branevia.SuperstarSoccer.Signals.Environment.OnSceneTrigger.AddListener(HandleSceneTrigger);
        }
        
        private void OnDisable()
        {
            Branevia.SuperstarSoccer.Signals.Environment.OnSceneTrigger.RemoveListener(HandleSceneTrigger);
        }

        private void Update()
        {
            // Pop new triggers off of the queue.
            if (m_triggerQueue.Count > 0 && m_activeQueuedEvent == null)
            {
                // Expired entries are dropped first so a timed-out event never starts.
                ConsolidateQueue();
                TriggerNextQueued();
            }
        }

        /// <summary>
        /// Grabs the next in the trigger queue and executes it.
        /// </summary>
        private void TriggerNextQueued()
        {
            if (m_triggerQueue.Count == 0) return;

            // The front holds the highest priority. Equal priorities keep arrival order.
            QueuedTriggerable next = m_triggerQueue[0];
            m_triggerQueue.RemoveAt(0);

            ExecuteQueued(next.Triggerable, next.Data);
        }

        /// <summary>
        /// Removes and information that is not important anymore from the queue.
        /// </summary>
        private void ConsolidateQueue()
        {
            // Timeout <= 0 never expires. An entry queued at 10s with timeout 2 is dropped once
            // Time.time passes 12. Expiry is only checked when nothing queued is active.
            m_triggerQueue.RemoveAll(q => q.Triggerable.QueueTimeout > 0 && Time.time > q.QueueTime + q.Triggerable.QueueTimeout);
        }

        /// <summary>
        /// Handles the response to a scene trigger.
        /// </summary>
        /// <param name="p_trigger"></param>
        private void HandleSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            for (int i = 0; i < Triggers.Count; i++)
            {
                // Skipped before the draw because Random.value can be exactly 0, and 0 <= 0 would
                // pass. A chance of 1 always passes.
                if (Triggers[i].TriggerChance == 0) continue;

                // Each matching entry draws independently, so one scene trigger can fire several
                // events.
                if (p_trigger == Triggers[i].EventTrigger && UnityEngine.Random.value <= Triggers[i].TriggerChance)
                {
                    if (Triggers[i].WillTrigger(p_data))
                        HandleTriggerable(Triggers[i], p_data);
                }
            }
        }

        /// <summary>
        /// Does everything necessary for an event that has been selected to overrule other events.
        /// </summary>
        /// <param name="p_triggerable"></param>
        private void HandleTriggerable(TTriggerable p_triggerable, SceneTriggerData p_data)
        {
            // Interrupt runs before enqueuing. The new event clears equal or lower priority work,
            // including earlier copies of itself, but not itself.
            if (p_triggerable.HasPolicy(ETriggerPolicy.Interrupt))
                Interrupt(p_triggerable.Priority);

            // Without Enqueue, the event runs immediately alongside others and is tracked only for
            // interrupts.
            if (p_triggerable.HasPolicy(ETriggerPolicy.Enqueue))
                Enqueue(p_triggerable, p_data);
            else
                ExecuteUnqueued(p_triggerable, p_data);
        }

        /// <summary>
        /// Adds an event to the queue.
        /// </summary>
        /// <param name="p_triggerable"></param>
        private void Enqueue(TTriggerable p_triggerable, SceneTriggerData p_data)
        {
            // Finds the first entry with strictly lower priority. With priorities [5,3,3], a new 3
            // goes to the end and a new 4 goes to index 1.
            int insertIndex = m_triggerQueue.FindIndex(t => p_triggerable.Priority > t.Triggerable.Priority);

            if (insertIndex < 0)   // No item who's priority was lower than this one was found, so we just add to the end.
                m_triggerQueue.Add(new QueuedTriggerable(p_triggerable, p_data));
            else                            // We found one with a lower priority, so we slot it in before that one.
                m_triggerQueue.Insert(insertIndex, new QueuedTriggerable(p_triggerable, p_data));
        }

        /// <summary>
        /// Removes any event currently being managed that has a priority less than or equal to p_priority.  The p_priority 
        /// is usually that of the new event that just got accepted to be triggered.
        /// </summary>
        /// <param name="p_priority"></param>
        private void Interrupt(int p_priority)
        {
            //Halt all unqueued events that are less than or equal to to the headliner's priority.
            for (int i = m_unqueuedEvents.Count - 1; i >= 0; i--)
            {
                // Iterating backward keeps RemoveAt from skipping entries.
                if (m_unqueuedEvents[i].Parent.Priority <= p_priority)
                {
                    m_unqueuedEvents[i].Halt();
                    m_unqueuedEvents.RemoveAt(i);
                }
            }

            //Remove any queued event that has a priority that is less than or equal to the headliner's priority.
            m_triggerQueue.RemoveAll(t => t.Triggerable.Priority <= p_priority);

            //Halt the queued event if it is also affected.
            if (m_activeQueuedEvent != null && m_activeQueuedEvent.Parent.Priority <= p_priority)
            {
                // Clearing the slot lets Update pop the next queued event.
                m_activeQueuedEvent.Halt();
                m_activeQueuedEvent = null;
            }
        }

        /// <summary>
        /// Executes an unqueued event.
        /// </summary>
        /// <param name="p_triggerable">The event's data set.</param>
        private void ExecuteUnqueued(TTriggerable p_triggerable, SceneTriggerData p_data)
        {
            // GetTriggeredEvent must return a TEventInfo; otherwise the cast stores null in the
            // list.
            TriggeredEventInfo info = p_triggerable.GetTriggeredEvent(p_data);
            info.OnEventHandled = HandleUnqueuedEventFinished;

            // The event is added before Execute so a synchronous finish inside Execute finds it to
            // remove.
            m_unqueuedEvents.Add(info as TEventInfo);
            info.Execute();
        }

        /// <summary>
        /// Executes an event in the queue.
        /// </summary>
        /// <param name="p_triggerable">The event's data set.</param>

        private void ExecuteQueued(TTriggerable p_triggerable, SceneTriggerData p_data)
        {
            // GetTriggeredEvent must return a TEventInfo, or the next line dereferences null.
            m_activeQueuedEvent = p_triggerable.GetTriggeredEvent(p_data) as TEventInfo;
            // The handler is set before Execute, so an event that finishes inside Execute frees
            // the slot at once, and the next entry starts on the following Update.
            m_activeQueuedEvent.OnEventHandled = HandleQueuedEventFinished;

            m_activeQueuedEvent.Execute();
        }

        /// <summary>
        /// Removes the callback from the unqueued event that completed.
        /// </summary>
        /// <param name="p_eventInfo">The event the ended.</param>
        private void HandleUnqueuedEventFinished(TriggeredEventInfo p_eventInfo)
        {
            // Detaching the handler means later FinishEvent calls from this event no longer reach
            // the manager.
            p_eventInfo.OnEventHandled = null;
            m_unqueuedEvents.Remove(p_eventInfo as TEventInfo);
        }

        /// <summary>
        /// Clears the active queued event once it has completed.
        /// </summary>
        /// <param name="p_eventInfo">The event that ended.</param>
        private void HandleQueuedEventFinished(TriggeredEventInfo p_eventInfo)
        {
            // Clearing the slot lets Update start the next queued event.
            m_activeQueuedEvent = null;
        }

        #region Nested classes

        /// <summary>
        /// Contains an event that has occurred and the time at which it occured.
        /// </summary>
        private struct QueuedTriggerable
        {
            public QueuedTriggerable(TTriggerable p_trigger, SceneTriggerData p_data)
            {
                Triggerable = p_trigger;
                Data = p_data;
                // Scaled game time at enqueue, used for QueueTimeout.
                QueueTime = Time.time;
            }

            public TTriggerable Triggerable;
            public SceneTriggerData Data;
            public float QueueTime;
        }

        #endregion
    }
}
