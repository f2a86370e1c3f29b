/*
 * A min-priority queue built on a C5 IntervalHeap, plus a dictionary from each item's hash code to
 * its heap handle, so items can be looked up, tested and replaced in place. Adding an item whose
 * hash code is already present throws. PopMin removes the smallest item by T's default ordering,
 * along with its dictionary entry.
 */
using System;
using System.Collections.Generic;
using C5;

public class PriorityQueue<T>
{
	private class THolder<P>
	{
		public IPriorityQueueHandle<P> handle;

		public P obj;

		public THolder(IPriorityQueueHandle<P> handle, P obj)
		{
			this.handle = handle;
			this.obj = obj;
		}
	}

	private Dictionary<int, THolder<T>> dictionary = new Dictionary<int, THolder<T>>();

	private IntervalHeap<T> heap = new IntervalHeap<T>();

	public int Count
	{
		get
		{
			return this.heap.Count;
		}
	}

	public void Add(T obj)
	{
		if (!this.dictionary.ContainsKey(obj.GetHashCode()))
		{
			IPriorityQueueHandle<T> handle = null;
			this.heap.Add(ref handle, obj);
			this.dictionary.Add(obj.GetHashCode(), new THolder<T>(handle, obj));
		}
		else
		{
			throw new Exception("Trying to add an object to the PQ dictionary that was already in it");
		}
	}

	public T GetObject(T obj)
	{
		return this.dictionary[obj.GetHashCode()].obj;
	}

	public T PopMin()
	{
		T t = this.heap.DeleteMin();
		this.dictionary.Remove(t.GetHashCode());
		return t;
	}

	public bool Contains(T obj)
	{
		return this.dictionary.ContainsKey(obj.GetHashCode());
	}

	public void Replace(T obj)
	{
		// The stored item with the same hash code is swapped for obj, and the heap reorders it
		// under its new priority.
		IPriorityQueueHandle<T> handle = this.dictionary[obj.GetHashCode()].handle;
		this.heap.Replace(handle, obj);
	}
}
