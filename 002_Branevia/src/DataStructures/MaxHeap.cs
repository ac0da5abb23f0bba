/*
 * Heap ordered through Dominates: with the given or default comparer, the larger element
 * dominates.
 */
using System.Collections.Generic;

namespace Branevia.DataStructures
{
    /// <summary>
    /// A Max-Heap implementation.
    /// </summary>
    public class MaxHeap<T> : Heap<T>
    {
        public MaxHeap() : this(Comparer<T>.Default)
        {
        }

        public MaxHeap(Comparer<T> comparer) : base(comparer)
        {
        }

        public MaxHeap(IEnumerable<T> collection, Comparer<T> comparer) : base(collection, comparer)
        {
        }

        public MaxHeap(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override bool Dominates(T x, T y)
        {
            // Equal elements dominate each other, since the test is >= 0.
            return Comparer.Compare(x, y) >= 0;
        }
    }
}
