// Stands in for C5's IntervalHeap<T> and IPriorityQueueHandle<T> (C5 collections), as PriorityQueue.cs uses them: a binary min-heap whose handles follow their items.
using System;
using System.Collections.Generic;

namespace C5
{
    public interface IPriorityQueueHandle<T>
    {
    }

    public class IntervalHeap<T>
    {
        private sealed class Handle : IPriorityQueueHandle<T>
        {
            public IntervalHeap<T> owner;
            public int index = -1;
            public T item;
        }

        private readonly List<Handle> nodes = new List<Handle>();
        private readonly IComparer<T> comparer;

        public IntervalHeap()
        {
            comparer = Comparer<T>.Default;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public bool Add(ref IPriorityQueueHandle<T> handle, T item)
        {
            Handle h = handle as Handle;
            if (h == null)
            {
                h = new Handle();
                handle = h;
            }
            else if (h.index >= 0)
            {
                throw new ArgumentException("The handle is already in use");
            }
            h.owner = this;
            h.item = item;
            h.index = nodes.Count;
            nodes.Add(h);
            SiftUp(h.index);
            return true;
        }

        public T DeleteMin()
        {
            if (nodes.Count == 0)
            {
                // An empty heap throws InvalidOperationException in this stub, whereas C5 throws
                // its NoSuchItemException.
                throw new InvalidOperationException("The heap is empty");
            }
            Handle min = nodes[0];
            RemoveAt(0);
            return min.item;
        }

        public T Replace(IPriorityQueueHandle<T> handle, T item)
        {
            Handle h = Check(handle);
            T old = h.item;
            h.item = item;
            SiftUp(h.index);
            SiftDown(h.index);
            return old;
        }

        private Handle Check(IPriorityQueueHandle<T> handle)
        {
            Handle h = handle as Handle;
            if (h == null || h.owner != this || h.index < 0)
            {
                // A handle that is foreign or already removed throws ArgumentException here,
                // whereas C5 throws InvalidPriorityQueueHandleException.
                throw new ArgumentException("The handle does not belong to an item of this heap");
            }
            return h;
        }

        private void RemoveAt(int index)
        {
            Handle removed = nodes[index];
            int last = nodes.Count - 1;
            if (index != last)
            {
                Place(nodes[last], index);
            }
            nodes.RemoveAt(last);
            removed.index = -1;
            removed.owner = null;
            if (index < nodes.Count)
            {
                SiftUp(index);
                SiftDown(index);
            }
        }

        private void Place(Handle h, int index)
        {
            nodes[index] = h;
            h.index = index;
        }

        private void SiftUp(int index)
        {
            Handle h = nodes[index];
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                if (comparer.Compare(h.item, nodes[parent].item) >= 0)
                {
                    break;
                }
                Place(nodes[parent], index);
                index = parent;
            }
            Place(h, index);
        }

        private void SiftDown(int index)
        {
            Handle h = nodes[index];
            int count = nodes.Count;
            while (true)
            {
                int child = 2 * index + 1;
                if (child >= count)
                {
                    break;
                }
                if (child + 1 < count && comparer.Compare(nodes[child + 1].item, nodes[child].item) < 0)
                {
                    child++;
                }
                if (comparer.Compare(nodes[child].item, h.item) >= 0)
                {
                    break;
                }
                Place(nodes[child], index);
                index = child;
            }
            Place(h, index);
        }
    }
}
