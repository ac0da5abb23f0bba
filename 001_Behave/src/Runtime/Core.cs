using System;
using System.ComponentModel;

namespace Behave.Runtime
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Core
	{
		/// <summary>
		/// Guards Init so the version banner is logged only once.
		/// </summary>
		static Boolean m_DidInit = false;
		
		public static void Init()
		{
			if (m_DidInit)
				return;
			
			Resources.Log(String.Format("PriroVex Behave version {0} - {1}",
					Resources.Version,
					Resources.Copyright));
			
			m_DidInit = true;
		}
		
		/// <returns>
		/// <code>first</code> if it is the greatest value of
		/// <code>first</code> and <code>others</code>, otherwise the greatest
		/// value of <code>others</code>.
		/// </returns>
		public static Single Max(Single first, params Single[] others)
		{
			Single greatest = first;
			for (Int32 i = 0; i < others.Length; i++)
				greatest = others[i] > greatest
						? others[i]
						: greatest;
			
			return greatest;
		}
		
		/// <returns>
		/// <code>first</code> if it is the smallest value of
		/// <code>first</code> and <code>others</code>, otherwise the smallest
		/// value of <code>others</code>.
		/// </returns>
		public static Single Min(Single first, params Single[] others)
		{
			Single smallest = first;
			for (Int32 i = 0; i < others.Length; i++)
				smallest = others[i] < smallest
						? others[i]
						: smallest;
			
			return smallest;
		}
		
		/// <returns>
		/// 0 if <code>first</code> is the greatest value of
		/// <code>first</code> and <code>others</code>, otherwise the index
		/// of the greatest value of <code>others</code>, starting at 1.
		/// </returns>
		public static Int32 MaxIndex(Single first, params Single[] others)
		{
			Single greatest = first;
			Int32 index = 0;
			for (Int32 i = 0; i < others.Length; ++i)
				if (others[i] > greatest)
				{
					greatest = others[i];
					index = i + 1;
				}
					
			return index;
		}
		
		/// <summary>
		/// Returns the value that has the most near-equal partners among numbers, rounded to
		/// precision digits. With no numbers the result is 0, with one it is that number unrounded,
		/// and when no two values match the first one wins.
		/// </summary>
		public static Single Equal(Int32 precision, params Single[] numbers)
		{
			if (numbers.Length == 0)
				return 0;
			
			if (numbers.Length == 1)
				return numbers[0];
			
			// Tolerance for treating two numbers as equal, e.g. precision 2 gives 0.01.
			var epsilon = (Single)Math.Pow(0.1f, precision);
			
			var max = 0;
			var maxI = 0;
			var dupes = new Int32[numbers.Length];
			for (Int32 i = 0; i < numbers.Length; ++i)
			{
				// A value already counted as a duplicate of an earlier one is not a group leader
				// of its own.
				if (dupes[i] > 0)
					continue;

				for (var j = i + 1; j < numbers.Length; ++j)
					if (Math.Abs(numbers[j] - numbers[i]) < epsilon)
					{
						// Strict comparison keeps the earliest group on ties, e.g. {1, 1, 2, 2}
						// returns 1.
						if (max < ++dupes[i])
						{
							max = dupes[i];
							maxI = i;
						}
						dupes[j] = 1;
					}
			}

			return (float)Math.Round(numbers[maxI], precision);
		}
		
		public static Single Add(Single first, params Single[] others)
		{
			for (Int32 i = 0; i < others.Length; i++)
				first += others[i];
			
			return first;
		}
		
		public static Single Subtract(Single first, params Single[] others)
		{
			for (Int32 i = 0; i < others.Length; i++)
				first -= others[i];
			
			return first;
		}
		
		public static Single Multiply(Single first, params Single[] others)
		{
			for (Int32 i = 0; i < others.Length; i++)
				first *= others[i];
			
			return first;
		}
		
		public static Single Divide(Single first, params Single[] others)
		{
			for (Int32 i = 0; i < others.Length; i++)
			{
				var other = others[i];
				// Dividing by zero is skipped by dividing by 1, so Divide(6, 0, 2) gives 3.
				first /= other == 0f ? 1f : other;
			}

			return first;
		}
		
		/// <summary>
		/// Get 2D cubic bezier sample using absolute methods.
		/// 
		/// The first and last control points (R1 and R4) are <code>(sX, sY)</code> and
		/// <code>(eX, eY)</code>, in that order.
		/// </summary>
		/// <param name="x">
		/// A float <c>x</c> value in the range between <c>sX</c> and <c>eX</c>.
		/// </param>
		/// <param name="sX">The x value of R1.</param>
		/// <param name="sY">The y value of R1 and R2.</param>
		/// <param name="eX">The x value of R4.</param>
		/// <param name="eY">The y value of R3 and R4.</param>
		public static Single Sample(Single x, Single sX, Single sY, Single eX, Single eY)
		{
			// Normalises x into t, where sX maps to 0 and eX to 1; sX equal to eX divides by zero.
			var t = (x - sX) / (eX - sX);
			var t2 = t * t;
			var t3 = t2 * t;
			var tI = (1 - t);
			var tI2 = tI * tI;
			var tI3 = tI2 * tI;
			// The two inner control points repeat sY and eY, which gives an ease-in-out curve,
			// e.g. x halfway yields the midpoint of sY and eY.
			var sample = tI3 * sY;
			sample += 3 * tI2 * t * sY;
			sample += 3 * tI * t2 * eY;
			sample += t3 * eY;

			return sample;
		}
	}
}
