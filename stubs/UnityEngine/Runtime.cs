// Stand-in for the engine's script runtime (UnityScript.Lang): the dynamic array and
// multi-dimensional arrays that compiled scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public int Push(object value) { items.Add(value); return items.Count; }
		public int push(object value) { return Push(value); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class MultiDim
	{
		public static int[,] IntArray(int length0, int length1) { return new int[length0, length1]; }
	}
}
