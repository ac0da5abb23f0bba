using System;
using System.Collections.Generic;

namespace Branevia.Uilities
{
	/// <summary>
	/// The ArrayPool class is used to recycle temporary arrays in order to reduce GC alloc and thus boost performance.
	/// </summary>
	public static class ArrayPool<T>
	{
		/// <summary>
		/// Pools are keyed by exact length, so a buffer is only reused for the same requested size.
		/// </summary>
		private static Dictionary<int, Stack<T[]>> m_buffers = new Dictionary<int, Stack<T[]>>();

		private static Stack<T[]> GetStack(int p_size)
		{
			Stack<T[]> stack;
			if (!m_buffers.TryGetValue(p_size, out stack))
			{
				stack = new Stack<T[]>();
				m_buffers.Add(p_size, stack);
			}
			return stack;
		}

		public static T[] GetBuffer(int p_size)
		{
			Stack<T[]> stack = GetStack(p_size);
			if (stack.Count > 0)
			{
				// Reused buffers keep their old contents; callers must not rely on zeroed
				// elements.
				return stack.Pop();
			}
			return new T[p_size];
		}

		public static void FreeBuffer(T[] p_buffer)
		{
			if (p_buffer == null)
				return;
			// Returning one buffer twice puts it in the stack twice, so two later callers would
			// share it.
			GetStack(p_buffer.Length).Push(p_buffer);
		}
	}
}
