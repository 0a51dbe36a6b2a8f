// Stand-in for Boo.Lang.Runtime.RuntimeServices: the late-bound helpers that UnityScript/Boo compiler
// output calls for string '+', casts of untyped values, truthiness and Boo's '=='.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// Boo cast of an untyped value: null stays null, a value of the type is kept, otherwise a
		// user-defined conversion or an IConvertible conversion is used.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			MethodInfo op = FindConversion(value.GetType(), toType);
			if (op != null)
				return op.Invoke(null, new object[] { value });
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot cast from '" + value.GetType() + "' to '" + toType + "'.");
		}

		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type owner in new Type[] { from, to })
			{
				foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if (m.Name != "op_Implicit" && m.Name != "op_Explicit")
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType))
						return m;
				}
			}
			return null;
		}

		// Boo truthiness: null, false, zero and "" are false; an engine object is true while alive.
		public static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			if (value is UnityEngine.Object)
				return (bool)(UnityEngine.Object)value;
			if (value is string)
				return ((string)value).Length > 0;
			if (IsNumber(value))
				return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			return true;
		}

		public static bool UnboxBoolean(object value)
		{
			if (value is bool)
				return (bool)value;
			return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		// Boo '==': null-safe, numbers compare by value across types, a destroyed engine object
		// equals null.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if ((lhs == null || lhs is UnityEngine.Object) && (rhs == null || rhs is UnityEngine.Object))
				return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
			if (lhs == null || rhs == null)
				return false;
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}

		static bool IsNumber(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
			case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
			case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: case TypeCode.Char:
				return !value.GetType().IsEnum;
			}
			return false;
		}
	}
}
