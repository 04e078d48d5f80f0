// Stands in for NGUI's BetterList<T>, written from the game's calls: a growable array whose buffer and size are
// open, used for widget geometry. (The game's own non-generic BetterList is a different class.)
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public T[] ToArray()
	{
		T[] copy = new T[size];
		if (size > 0) Array.Copy(buffer, copy, size);
		return copy;
	}

	public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; ++i) yield return buffer[i]; }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
