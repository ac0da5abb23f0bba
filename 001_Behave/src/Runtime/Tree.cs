using System;
using System.ComponentModel;
using Behave.Runtime;
using UnityEngine;
using Object = System.Object;

namespace Behave.Runtime
{
	public abstract class Tree
	{
		private const String kActionClassPostfix = "Action";
		/// <summary>
		/// Interface is looked up by short name, so the check in ReflectClassForwards matches any
		/// interface sharing that name.
		/// </summary>
		private static readonly String s_IActionTypeName = typeof(IActionClass).Name;

		public abstract Int32[] SupportedActions { get; }
		public abstract Int32 DataSize { get; }
		public abstract Single Frequency { get; }

		public abstract Boolean SetInitForward(Int32 id, TickForward init);
		public abstract Boolean SetTickForward(Int32 id, TickForward tick);
		public abstract Boolean SetResetForward(Int32 id, ResetForward reset);

		public abstract void ReflectForwards(Object target);
		public abstract void ResetForwards(Object target = null);

		/// <summary>
		///  A <c>String</c> name that can eventually be used to identify this
		/// specific tree.
		/// </summary>
		public abstract String Name { get; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract BehaveResult Tick(IAgent agent, Tree sender, Object data);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void Reset(IAgent agent, Tree sender, Object data);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract BehaveResult TickAgent(Int32 id, Boolean init, Tree sender, String stringParameter, Single floatParameter);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract void ResetAgent(Int32 id, Tree sender, String stringParameter, Single floatParameter);

		[EditorBrowsable(EditorBrowsableState.Never)]
		public abstract Type LibraryActions { get; }

		/// <summary>
		/// <para>
		/// <list type="bulleted">
		///	<item>It takes an <c>Agent</c> (what it is about)</item>
		///	<item>It does work</item>
		///	<item>It reports the outcome of the work</item>
		///	</list>
        /// </para>
		/// </summary>
		/// <seealso cref="Behave.Runtime.Agent"/>
		protected Tree() { }
		
		/// <summary>
		/// Create a <c>BehaveResult</c> from a <c>Boolean</c>
		/// </summary>
		/// <param name="value"> 
		/// The value to convert to a <c>BehaveResult</c>
		/// </param>
		/// <returns>
		/// <para><c>true</c> is converted to <c>BehaveResult.Success</c>.</para>
		/// <para><c>false</c> is converted to <c>BehaveResult.Failure</c>.</para>
		/// </returns>
		public static BehaveResult Result(Boolean value)
		{
			return value ? BehaveResult.Success : BehaveResult.Failure;
		}
		
		public static BehaveResult Invert(BehaveResult value)
		{
			switch (value)
			{
			case BehaveResult.Success: return BehaveResult.Failure;
			case BehaveResult.Failure: return BehaveResult.Success;
			default: return value;
			};
		}

		public IAgent Owner { get; set; }
		
		/// <summary>
		/// Tick the <code>Tree</code>.
		/// 
		/// This will use the <code>Owner</code> member as the <c>Agent</c>.
		/// </summary>
		public BehaveResult Tick()
		{
			// An unplugged tree reports Running without ticking, so callers keep waiting instead
			// of resetting.
			if (!Plugged)
			{
				return BehaveResult.Running;
			}

			return ForceTick();
		}

		public BehaveResult Tick(IAgent agent, Object data)
		{
			if (!Plugged)
			{
				return BehaveResult.Running;
			}

			return Tick(agent, this, data);
		}

		public void TickWrapping(ExceptionHandling exceptionHandling = ExceptionHandling.Throw)
		{
			try
			{
				// A finished tick, success or failure, resets the tree so the next tick starts
				// from the root.
				if (Tick() != BehaveResult.Running)
					Reset();
			}
			catch (Exception e)
			{
				if (exceptionHandling == ExceptionHandling.Throw)
				{
					// Rethrowing this way resets the exception's stack trace to this point.
					throw e;
				}

				Resources.LogError("In-tick exception, resetting tree: " + e);
				Reset();
			}
		}

		public void TickWrapping(IAgent agent, Object data, ExceptionHandling exceptionHandling = ExceptionHandling.Throw)
		{
			try
			{
				if (Tick(agent, data) != BehaveResult.Running)
					Reset(agent, data);
			}
			catch (Exception e)
			{
				if (exceptionHandling == ExceptionHandling.Throw)
				{
					throw e;
				}

				Resources.LogError("In-tick exception, resetting tree: " + e);
				Reset(agent, data);
			}
		}

		public BehaveResult TickContinuously(Int32 iterationCap = 1024)
		{
			if (!Plugged)
			{
				return BehaveResult.Running;
			}

			BehaveResult result;
			Int32 i = 0;
			// Ticks at least once and stops at the first non-Running result or after iterationCap
			// ticks, returning Running when the cap is hit.
			do result = Tick(); while (++i < iterationCap && result == BehaveResult.Running);
			
			return result;
		}

		public BehaveResult TickContinuously(IAgent agent, Object data, Int32 iterationCap = 1024)
		{
			if (!Plugged)
			{
				return BehaveResult.Running;
			}

			BehaveResult result;
			Int32 i = 0;
			do result = Tick(agent, data); while (++i < iterationCap && result == BehaveResult.Running);

			return result;
		}

		/// <summary>
		/// Reset the <code>Tree</code>.
		/// 
		/// This will use the <code>Owner</code> member as the <c>Agent</c>.
		/// </summary>
		public void Reset()
		{
			Reset(Owner, this, null);
		}

		public void Reset(IAgent agent, Object data)
		{
			Reset(agent, this, data);
		}

		public Boolean TickActive { get; protected set; }
		public Int32 ActiveContext { get; set; }
		public Int32 ActiveID { get; protected set; }
		public String ActiveStringParameter { get; protected set; }
		public Single ActiveFloatParameter { get; protected set; }
		public IAgent ActiveAgent { get; protected set; }
		public Object ActiveData { get; protected set; }
		public ICollection ActiveCollection { get; set; }
		[Obsolete("LastTicked is deprecated. Use LastTickedAction.")]
		public int LastTicked { get; set; }
		public int LastTickedAction { get; set; }
		[Obsolete("Behave 1.x-style decorators have been deprecated for a while and will go away entirely any minute now.")]
		public int LastTickedDecorator { get; set; }
		public Int64 LastTickTime { get; protected set; }

		/// <summary>
		/// Set the forwards of an action, and ensure the action reports
		/// the correct unique ID
		/// </summary>
		/// <param name="id"> 
		/// The ID of the action that the class represents
		/// </param>
		/// <param name="actionClass"> 
		/// The action class implementing <code>IActionClass</code>
		/// </param>
		/// <returns>
		/// <c>true</c> if the ID matches the action and the class
		/// implements interfaces accordingly, otherwise <c>false</c>.
		/// </returns>
		public Boolean SetForwards(Int32 id, IActionClass actionClass)
		{
			// Apply the desired ActiveID for onForward
			var activeIDTemp = ActiveID;
			// ActiveID must hold the candidate id while OnForward runs so the action class can
			// inspect it, and is restored on both paths.
			ActiveID = id;
			
			// Verify that IActionClass accepts the action and specified ID
			if (Array.IndexOf(SupportedActions, id) < 0 || !actionClass.OnForward(this))
			{
				ActiveID = activeIDTemp;
				return false;
			}
			
			// Restore active ID
			ActiveID = activeIDTemp;
			
			// Set forwards
			SetInitForward(id, actionClass.Init);
			// The forwards are installed only after the ID and the action class have both
			// accepted.
			SetTickForward(id, actionClass.Tick);
			SetResetForward(id, actionClass.Reset);
			
			return true;
		}

		public virtual Boolean DebugAvailable
		{
			get { return false; }
		}

		public virtual Boolean Plugged
		{
			get { return true; }

			set
			{

			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Int32 ID { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Int32 ActiveComponent { get; protected set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Byte[] AssetData { get { return null; } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public BehaveResult ForceTick()
		{
			return Tick(Owner, this, null);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Boolean TickInit { get; protected set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual String[] LibraryActionNames
		{
			get { return Enum.GetNames(LibraryActions); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Tree ActiveReferenceTree { get; protected set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void Init(IAgent owner)
		{
			Owner = owner;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected Boolean ResetRequest { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void ReflectForwards(Object target, Int32 id, String postfix)
		{
			if (target == null || String.IsNullOrEmpty(postfix))
				return;

			var typeArray = new Type[] { typeof(Tree) };

			// Init and Tick methods must take a Tree and return BehaveResult, while Reset must
			// return void; a method that does not match leaves its existing forward in place.
			var init = (TickForward)Resources.ReflectForward(target, "Init" + postfix, typeof(TickForward), typeArray, typeof(BehaveResult));
			var tick = (TickForward)Resources.ReflectForward(target, "Tick" + postfix, typeof(TickForward), typeArray, typeof(BehaveResult));
			var reset = (ResetForward)Resources.ReflectForward(target, "Reset" + postfix, typeof(ResetForward), typeArray, null);

			if (init != null)
				SetInitForward(id, init);
			
			if (tick != null)
				SetTickForward(id, tick);
			
			if (reset != null)
				SetResetForward(id, reset);
		}

		public void ReflectClassForwards(GameObject gameObject)
		{
			var components = gameObject.GetComponents<MonoBehaviour>();
			for (int i = 0, iC = components.Length; i < iC; ++i)
			{
				var component = components[i];
				var componentType = component.GetType();
				
				if (componentType.GetInterface(s_IActionTypeName) == null)
					continue;

				var typeName = componentType.Name;
				var index = typeName.IndexOf(kActionClassPostfix);
				// An index of 0 or -1 means no name part precedes "Action", e.g. "Action" alone or
				// "Move" are rejected while "MoveAction" gives "Move".
				if (index < 1)
				{
					Resources.LogError("Bad {0} type name (format is \"[Name]{1}\"): {2}", s_IActionTypeName, kActionClassPostfix, typeName);
					continue;
				}

				typeName = typeName.Substring(0, index);
				Int32 id = 0;
				try
				{
					// Enum.Parse throws for names not in LibraryActions, and the catch turns this
					// into a logged skip.
					id = (Int32)Enum.Parse(LibraryActions, typeName);
				}
				catch
				{
					Resources.LogError("Unknown action type: " + typeName);
					continue;
				}
				
				SetForwards(id, (IActionClass)(Object)component);
			}
		}
	}
}
