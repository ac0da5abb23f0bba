/*
 * Builds the fixtures the Behave tests share. Patrol is a design library holding the trees Rest
 * and Patrol. PatrolRun is a hand-written runtime tree over two actions. ScriptedAgent answers
 * ticks from a queue and logs them. Tests index components and outputs by position, so the order
 * of the steps in the Patrol constructor fixes those indices.
 */
using System;
using System.Collections.Generic;
using Behave.Assets;
using Behave.Debugger;
using Behave.Runtime;
using Action = Behave.Assets.Action;
using Tree = Behave.Assets.Tree;

namespace Behave.Tests
{
	/// <summary>
	/// A small design used by the tests: a library with a record, a collection, an agent blueprint
	/// and the trees "Rest" and "Patrol".
	/// </summary>
	class Patrol
	{
		public Library Library = new Library();
		public Tree Tree, Rest;
		public Sequence Root;
		public Action Walk, Flee, Look;
		public PrioritySelector Choose;
		public Reference ToRest;
		public Parallel Both;
		public Repeater Again;
		public Field Alert;

		public Patrol()
		{
			// Alert is made first because the collection and, later, the selector both hold it.
			Alert = new Field("Alert", Library);
			Library.Add(new Collection("Guard")).Add(Alert);
			Rest = new Tree("Rest", Library);
			// Rest's base connection has no parent, and its only component is the action Sit.
			Rest.BaseConnection = new Connection(null, new Action(Rest) { Name = "Sit" });
			Tree = new Tree("Patrol", Library);
			// In creation order the components are 0 Root, 1 Walk, 2 Choose, 3 Flee, 4 ToRest, 5
			// Both, 6 Again, 7 Look and 8 the selector.
			Root = new Sequence(Tree);
			Tree.BaseConnection = new Connection(null, Root);
			Walk = Child(Root, new Action(Tree) { Name = "Walk" });
			// The parameter belongs to Walk, which is why a loaded tree finds it at Components[1].
			new Parameter("target", Walk);
			Choose = Child(Root, new PrioritySelector(Tree));
			Flee = Child(Choose, new Action(Tree) { Name = "Flee" });
			// Only Flee's output gets a record; ToRest's output stays null.
			Choose.SetOutputRecord(Flee.Input, Alert);
			ToRest = Child(Choose, new Reference(Rest, Tree));
			Both = Child(Root, new Parallel(Tree));
			Again = Child(Both, new Repeater(Tree));
			Look = Child(Again, new Action(Tree) { Name = "Look" });
			// The selector has no children and is the parallel's second output.
			Child(Both, new Selector(Tree));
			Library.Add(new AgentBlueprint("Guard")).Add(Tree);
		}

		/// <summary>
		/// The Connection constructor links the parent and the child; returning the child keeps its
		/// type, so the caller can store it directly.
		/// </summary>
		public static T Child<T>(OutputComponent parent, T child) where T : Component
		{
			new Connection(parent, child);
			return child;
		}
	}

	/// <summary>
	/// A caller's compiled tree: a sequence of the actions Walk and Look (design components 1 and
	/// 2), ticked on the agent or on the forwards set for them; it consults the debugger when
	/// Debugged is set.
	/// </summary>
	class PatrolRun : Behave.Runtime.Tree
	{
		public enum Actions { Walk, Look }

		public bool Debugged;
		readonly TickForward[] m_Init = new TickForward[2], m_Tick = new TickForward[2];
		readonly ResetForward[] m_Reset = new ResetForward[2];
		/// <summary>
		/// m_Child is the index of the action being ticked. m_Started is set when that action last
		/// returned Running, so its next tick is not an init.
		/// </summary>
		int m_Child;
		bool m_Started;

		public override int[] SupportedActions { get { return new[] { 0, 1 }; } }
		public override int DataSize { get { return 0; } }
		public override float Frequency { get { return 1f; } }
		public override string Name { get { return "Patrol"; } }
		public override Type LibraryActions { get { return typeof(Actions); } }
		public override bool DebugAvailable { get { return Debugged; } }
		public override bool SetInitForward(int id, TickForward init) { m_Init[id] = init; return true; }
		public override bool SetTickForward(int id, TickForward tick) { m_Tick[id] = tick; return true; }
		public override bool SetResetForward(int id, ResetForward reset) { m_Reset[id] = reset; return true; }
		public override void ReflectForwards(object target) { ReflectForwards(target, 0, "Walk"); ReflectForwards(target, 1, "Look"); }
		public override void ResetForwards(object target = null) { Array.Clear(m_Init, 0, 2); Array.Clear(m_Tick, 0, 2); Array.Clear(m_Reset, 0, 2); }

		public override BehaveResult Tick(IAgent agent, Behave.Runtime.Tree sender, object data)
		{
			ActiveAgent = agent;
			BehaveResult result = BehaveResult.Success;
			while (m_Child < 2)
			{
				ActiveComponent = m_Child + 1;
				// A breakpoint stops before the action runs and reports Running. m_Child stays
				// where it is, so the next Tick resumes at the same action.
				if (Debugged && Debugging.ShouldBreak(this, ActiveComponent)) { result = BehaveResult.Running; break; }
				result = TickAgent(m_Child, !m_Started, this, string.Empty, 0f);
				m_Started = result == BehaveResult.Running;
				if (result != BehaveResult.Success) break;
				m_Child++;
			}
			// Success or Failure ends the run, so the next Tick starts again from Walk.
			if (result != BehaveResult.Running) m_Child = 0;
			if (Debugged) Debugging.Update(this);
			return result;
		}

		public override BehaveResult TickAgent(int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
		{
			ActiveID = id;
			TickInit = init;
			string name = ((Actions)id).ToString();
			// An override stands in for the whole action: no init forward, tick forward or agent
			// is called.
			if (Debugged && Debugging.HasOverride(this, name)) return Debugging.GetOverride(this, name);
			// A failing init forward fails the action without ticking it.
			if (init && m_Init[id] != null && m_Init[id](sender) == BehaveResult.Failure) return BehaveResult.Failure;
			return m_Tick[id] != null ? m_Tick[id](sender) : ActiveAgent.Tick(sender);
		}

		public override void Reset(IAgent agent, Behave.Runtime.Tree sender, object data)
		{
			ActiveAgent = agent;
			// Only an action left Running is reset.
			if (m_Started) ResetAgent(m_Child, sender, string.Empty, 0f);
			m_Child = 0;
			m_Started = false;
		}

		public override void ResetAgent(int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
		{
			if (m_Reset[id] != null) m_Reset[id](sender);
			else ActiveAgent.Reset(sender);
		}
	}

	/// <summary>
	/// An agent that answers ticks from a script and logs what it is asked.
	/// </summary>
	class ScriptedAgent : IAgent
	{
		public Queue<BehaveResult> Script = new Queue<BehaveResult>();
		public List<string> Log = new List<string>();

		public ScriptedAgent(params BehaveResult[] script) { foreach (var result in script) Script.Enqueue(result); }

		/// <summary>
		/// Queue.Dequeue throws once the script runs out, so each test supplies exactly one result
		/// per agent tick it expects.
		/// </summary>
		public BehaveResult Tick(Behave.Runtime.Tree sender) { Log.Add("tick " + (PatrolRun.Actions)sender.ActiveID); return Script.Dequeue(); }
		public void Reset(Behave.Runtime.Tree sender) { Log.Add("reset " + (PatrolRun.Actions)sender.ActiveID); }
		/// <summary>
		/// This always picks the first ID it is given.
		/// </summary>
		public int SelectTopPriority(Behave.Runtime.Tree sender, params int[] IDs) { return IDs[0]; }
	}
}
