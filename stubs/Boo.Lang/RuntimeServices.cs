// Replacement of the Boo runtime's RuntimeServices (Boo is not served here): the helpers the decompiled UnityScript calls (array joining, string +, Boo's equality, coercion, unboxing).
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static Array AddArrays(Type resultingElementType, params Array[] arrays)
        {
            int total = 0;
            foreach (Array a in arrays) total += a.Length;
            Array result = Array.CreateInstance(resultingElementType, total);
            int at = 0;
            foreach (Array a in arrays)
            {
                Array.Copy(a, 0, result, at, a.Length);
                at += a.Length;
            }
            return result;
        }

        public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs, rhs); }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            TypeCode lc = NumericCode(lhs), rc = NumericCode(rhs);
            if (lc != TypeCode.Empty && rc != TypeCode.Empty)
            {
                if (IsFloating(lc) || IsFloating(rc))
                    return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
                return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
            }
            MethodInfo op = FindOperator("op_Equality", lhs.GetType(), lhs, rhs) ?? FindOperator("op_Equality", rhs.GetType(), lhs, rhs);
            if (op != null) return (bool)op.Invoke(null, new[] { lhs, rhs });
            return lhs.Equals(rhs);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            Type from = value.GetType();
            foreach (Type owner in new[] { from, toType })
            {
                foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType)
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m.Invoke(null, new[] { value });
                    }
                }
            }
            if (NumericCode(value) != TypeCode.Empty || value is bool || value is char)
            {
                if (toType.IsEnum) return Enum.ToObject(toType, value);
                if (toType.IsPrimitive || toType == typeof(decimal)) return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            }
            return value;
        }

        public static bool UnboxBoolean(object value)
        {
            if (value is bool) return (bool)value;
            return ((IConvertible)value).ToBoolean(CultureInfo.InvariantCulture);
        }

        static TypeCode NumericCode(object o)
        {
            if (o is Enum) return TypeCode.Empty;
            TypeCode c = Type.GetTypeCode(o.GetType());
            return c >= TypeCode.SByte && c <= TypeCode.Decimal ? c : TypeCode.Empty;
        }

        static bool IsFloating(TypeCode c) { return c == TypeCode.Single || c == TypeCode.Double; }

        static MethodInfo FindOperator(string name, Type owner, object lhs, object rhs)
        {
            foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name != name || m.ReturnType != typeof(bool)) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 2 && ps[0].ParameterType.IsInstanceOfType(lhs) && ps[1].ParameterType.IsInstanceOfType(rhs)) return m;
            }
            return null;
        }
    }
}
