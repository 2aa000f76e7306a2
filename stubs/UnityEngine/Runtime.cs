// Stand-in for the engine's script runtime (UnityScript.Lang, Boo.Lang.Runtime): the dynamic array,
// multi-dimensional arrays and the late-bound member access, operators and coercions that
// compiled scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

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

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		private const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

		/// <summary>A property or, failing that, a field.</summary>
		public static object GetProperty(object target, string name)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(name, Members);
			if (property != null) return property.GetValue(target);
			FieldInfo field = type.GetField(name, Members);
			if (field != null) return field.GetValue(target);
			throw new MissingMemberException(type.Name, name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			Type type = target.GetType();
			PropertyInfo property = type.GetProperty(name, Members);
			if (property != null) property.SetValue(target, Coerce(value, property.PropertyType));
			else
			{
				FieldInfo field = type.GetField(name, Members) ?? throw new MissingMemberException(type.Name, name);
				field.SetValue(target, Coerce(value, field.FieldType));
			}
			return value;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType);
		}

		/// <summary>Joins when either side is a string; else int with int stays int, the rest is float.</summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
			if (lhs is int a && rhs is int b) return (int)Arithmetic(operatorName, a, b);
			return (float)Arithmetic(operatorName, Convert.ToDouble(lhs), Convert.ToDouble(rhs));
		}

		private static double Arithmetic(string operatorName, double a, double b)
		{
			switch (operatorName)
			{
				case "op_Addition": return a + b;
				case "op_Subtraction": return a - b;
				case "op_Multiply": return a * b;
				case "op_Division": return a / b;
				default: throw new MissingMethodException(operatorName);
			}
		}

		public static int UnboxInt32(object value) { return Convert.ToInt32(value); }
		public static float UnboxSingle(object value) { return Convert.ToSingle(value); }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
		public static string op_Addition(object lhs, string rhs) { return lhs + rhs; }
	}
}
