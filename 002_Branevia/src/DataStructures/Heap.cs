/*
 * Keeps elements in a binary heap laid out level by level in one list, so the children of index i
 * sit at 2i+1 and 2i+2 and its parent at (i-1)/2. Add puts a new element at the end and sifts it
 * up. ExtractDominating moves the last element to the root and sifts it down. Both decide order
 * only through the subclass's Dominates; the stored Comparer is only kept for subclasses to read.
 */
using System.Collections.Generic;

namespace Branevia.DataStructures
{
    /// <summary>
    /// Binary heap kept in a list. Subclasses decide the order through Dominates: the element that
    /// dominates every other sits at the top.
    /// </summary>
    public abstract class Heap<T>
    {
        private List<T> m_items = new List<T>();

        protected Comparer<T> Comparer { get; private set; }

        public int Count { get { return m_items.Count; } }

        protected Heap(Comparer<T> comparer)
        {
            // A null comparer falls back to the default comparer for T.
            Comparer = comparer ?? Comparer<T>.Default;
        }

        protected Heap(IEnumerable<T> collection) : this(collection, Comparer<T>.Default)
        {
        }

        protected Heap(IEnumerable<T> collection, Comparer<T> comparer) : this(comparer)
        {
            // Built by repeated Add, so each item sifts up as it arrives.
            foreach (T item in collection)
                Add(item);
        }

        protected abstract bool Dominates(T x, T y);

        public void Add(T item)
        {
            m_items.Add(item);
            int index = m_items.Count - 1;
            // Sift up: an item added at index 4 is checked against parent 1, then against root 0,
            // stopping once a parent dominates it or the root is reached.
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (Dominates(m_items[parent], m_items[index]))
                    break;
                Swap(index, parent);
                index = parent;
            }
        }

        /// <summary>
        /// The top (dominating) element, left in the heap.
        /// </summary>
        public T GetMin()
        {
            // An empty heap throws instead of returning default(T); ExtractDominating relies on
            // this same check.
            if (m_items.Count == 0)
                throw new System.InvalidOperationException("Heap is empty");
            return m_items[0];
        }

        /// <summary>
        /// Removes and returns the top (dominating) element.
        /// </summary>
        public T ExtractDominating()
        {
            T top = GetMin();
            int last = m_items.Count - 1;
            // Filling the root from the last slot keeps the list gap-free; with a single element
            // this copies it onto itself and then removes it, leaving the heap empty.
            m_items[0] = m_items[last];
            m_items.RemoveAt(last);

            int index = 0;
            while (true)
            {
                int left = index * 2 + 1;
                int right = left + 1;
                int best = index;
                // Sift down: a child replaces the current best whenever the best does not dominate
                // it, left child first, so the node ends up swapped with the child that should
                // rise.
                if (left < m_items.Count && !Dominates(m_items[best], m_items[left]))
                    best = left;
                if (right < m_items.Count && !Dominates(m_items[best], m_items[right]))
                    best = right;
                if (best == index)
                    break;
                Swap(index, best);
                index = best;
            }
            return top;
        }

        private void Swap(int a, int b)
        {
            T item = m_items[a];
            m_items[a] = m_items[b];
            m_items[b] = item;
        }
    }
}
