// Stand-ins of the engine's script-language runtimes (UnityScript.Lang and Boo.Lang.Runtime),
// written for this project's callers: the dynamic Array and the enumeration and coercion helpers.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public int length { get { return Count; } }
		public void Push(object value) { Add(value); }
		public void push(object value) { Add(value); }
		public object Pop() { object v = this[Count - 1]; RemoveAt(Count - 1); return v; }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) { return obj is IEnumerable e ? e.GetEnumerator() : new object[] { obj }.GetEnumerator(); }
		public static void Update(IEnumerator e, object newValue) { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType) { return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType); }
		public static bool ToBool(object value) { return value is bool b ? b : value != null; }
	}
}

namespace Boo.Lang { internal static class Placeholder { } }
