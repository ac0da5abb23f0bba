/*
 * Heap in which Dominates favours the smaller element under the given or default comparer; the
 * bundle loader relies on this so that lower priority numbers come out first.
 */
using System.Collections.Generic;

namespace Branevia.DataStructures
{
    /// <summary>
    /// A Min-Heap implementation.
    /// </summary>
    public class MinHeap<T> : Heap<T>
    {
        public MinHeap() : this(Comparer<T>.Default)
        {
        }

        public MinHeap(Comparer<T> comparer) : base(comparer)
        {
        }

        public MinHeap(IEnumerable<T> collection) : base(collection) { }

        public MinHeap(IEnumerable<T> collection, Comparer<T> comparer) : base(collection, comparer)
        {

        }

        protected override bool Dominates(T x, T y)
        {
            return Comparer.Compare(x, y) <= 0;
        }
    }
}
