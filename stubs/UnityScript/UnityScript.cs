// Stand-in for the UnityScript runtime that the compiled 002 scripts call: Boo's RuntimeServices
// (late-bound slices, properties and arithmetic on boxed values) and UnityScript's growing Array.
// Written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityScript.Lang
{
	/// <summary>A list of any values that grows when an index past its end is set.</summary>
	public class Array
	{
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index]
		{
			get { return items[index]; }
			set
			{
				while (items.Count <= index)
					items.Add(null);
				items[index] = value;
			}
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static float UnboxSingle(object value) { return Convert.ToSingle(value); }

		/// <summary>target[args] when name is empty, else target.name[args].</summary>
		public static object GetSlice(object target, string name, object[] args)
		{
			object on = name.Length == 0 ? target : GetProperty(target, name);
			return Indexer(on).GetValue(on, args);
		}

		/// <summary>The last argument is the value; the ones before it are the index.</summary>
		public static object SetSlice(object target, string name, object[] args)
		{
			object on = name.Length == 0 ? target : GetProperty(target, name);
			object[] index = new object[args.Length - 1];
			System.Array.Copy(args, index, index.Length);
			Indexer(on).SetValue(on, args[args.Length - 1], index);
			return args[args.Length - 1];
		}

		static PropertyInfo Indexer(object o)
		{
			foreach (PropertyInfo p in o.GetType().GetProperties())
				if (p.GetIndexParameters().Length > 0)
					return p;
			throw new MissingMemberException(o.GetType().Name, "Item");
		}

		/// <summary>op_Addition and op_Division on boxed numbers: int with int stays int, else the
		/// wider of float and double.</summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			bool add = operatorName == "op_Addition";
			if (!add && operatorName != "op_Division")
				throw new MissingMethodException("RuntimeServices", operatorName);
			if (lhs is int && rhs is int)
				return add ? (int)lhs + (int)rhs : (int)lhs / (int)rhs;
			if (lhs is double || rhs is double) {
				double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
				return add ? a + b : a / b;
			}
			float x = Convert.ToSingle(lhs), y = Convert.ToSingle(rhs);
			return add ? x + y : x / y;
		}

		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
		}

		public static object GetProperty(object target, string name)
		{
			PropertyInfo p = target.GetType().GetProperty(name);
			return p != null ? p.GetValue(target) : target.GetType().GetField(name).GetValue(target);
		}

		public static object SetProperty(object target, string name, object value)
		{
			PropertyInfo p = target.GetType().GetProperty(name);
			if (p != null)
				p.SetValue(target, value);
			else
				target.GetType().GetField(name).SetValue(target, value);
			return value;
		}

		/// <summary>A negative index counts from the end.</summary>
		public static int NormalizeArrayIndex(System.Array array, int index)
		{
			return index < 0 ? index + array.Length : index;
		}
	}
}
