/*
 * Turns a binding parameter into a function and applies it to the bound value. The parameter can
 * be a ready delegate, a LambdaExpression, or text that Dynamic LINQ parses. Text holds a forward
 * expression and, after a semicolon, an optional back expression. Parsed text is compiled once for
 * each pair of expression and argument runtime types. The result is kept in a static dictionary
 * that every instance shares. The public static Invoke over an array serves several values, which
 * the parsed lambda sees as x0, x1 and so on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DynamicExpression = System.Linq.Dynamic.DynamicExpression;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    public sealed class LambdaConverter : IValueConverter
    {
        /// <summary>
        /// Holds the compiled delegates for all instances and calls. Entries are added here and
        /// never removed, so each distinct pair of text and argument types stays compiled for the
        /// life of the process.
        /// </summary>
        private static readonly Dictionary<Key, Delegate> Converters = new Dictionary<Key, Delegate>();
        private const char ExpressionsSeparator = ';';

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is Delegate)
                return ((Delegate)parameter).DynamicInvoke(value);

            if (parameter is LambdaExpression)
                return ((LambdaExpression)parameter).Compile().DynamicInvoke(value);

            // Text parameters use only the part before the first semicolon. For "A;B", Convert
            // compiles A and ConvertBack compiles B, and a string with no semicolon is used whole.
            return Invoke(parameter.ToString().Split(ExpressionsSeparator)[0], value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var splitted = parameter.ToString().Split(ExpressionsSeparator);

            // A parameter without a semicolon has no back expression, so converting back is
            // refused.
            if (splitted.Length < 2)
                throw new NotSupportedException();

            return Invoke(splitted[1], value);
        }

        private static object Invoke(string exprString, object value)
        {
            // UnsetValue passes through as it is, so an unresolved source never reaches the
            // compiled lambda.
            if (Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            // Singleton usage - because system doesn't cache compiled lambdas
            var key = GetKey(exprString, value);
            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
                return converter.DynamicInvoke(value);

            // The value's runtime type becomes the lambda's single parameter type, and object is
            // its result. The same text bound once to an int and once to a string therefore gives
            // two cache entries and two delegates.
            converter = DynamicExpression.ParseLambda(GetType(value), typeof(object), exprString).Compile();

            Converters[key] = converter;

            return converter.DynamicInvoke(value);
        }

        public static object Invoke(string exprString, object[] values)
        {
            // If any source is still unset, the whole result is unset.
            if (values.Contains(DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;

            // Singleton usage - because system doesn't cache compiled lambdas
            var key = GetKey(exprString, values);
            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
                return converter.DynamicInvoke(values);

            // Each value becomes a parameter named by its position, x0 for the first and x1 for
            // the second, and a null value is typed as object. DynamicInvoke then spreads the
            // array over these parameters in the same order.
            converter =
                DynamicExpression.ParseLambda(
                    values.Select((v, i) => System.Linq.Expressions.Expression.Parameter(GetType(v), GetName(i))).ToArray(), typeof(object),
                    exprString).Compile();

            Converters[key] = converter;

            return converter.DynamicInvoke(values);
        }

        private static Type GetType(object o)
        {
            // Null has no runtime type, so it maps to object, and keys and parameter types stay
            // defined for null input.
            return o == null ? typeof(object) : o.GetType();
        }

        private static string GetName(int i)
        {
            return "x" + i;
        }

        private static Key GetKey(string exprString, params object[] values)
        {
            return new Key(exprString, values.Select(GetType).ToArray());
        }

        /// <summary>
        /// Two keys match when their expression text is equal and their type arrays match element
        /// by element, in order.
        /// </summary>
        private struct Key : IEquatable<Key>
        {
            private readonly string expression;
            private readonly Type[] parameterTypes;

            public Key(string expression, Type[] parameterTypes)
            {
                this.expression = expression;
                this.parameterTypes = parameterTypes;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Key))
                    return false;
                return Equals((Key)obj);
            }

            public bool Equals(Key other)
            {
                return Equals(other.expression, expression) && EqualParameters(other.parameterTypes, parameterTypes);
            }

            private static bool EqualParameters(Type[] otherParameterTypes, Type[] types)
            {
                // The same array instance skips the element comparison.
                if (ReferenceEquals(otherParameterTypes, types))
                {
                    return true;
                }

                if (otherParameterTypes.Length != types.Length)
                {
                    return false;
                }

                for (var i = 0; i < otherParameterTypes.Length; i++)
                    if (types[i] != otherParameterTypes[i])
                        return false;

                return true;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Combines the text hash with the type-array hash. The unchecked block lets
                    // the multiplication by 397 wrap on overflow instead of throwing.
                    return ((expression != null ? expression.GetHashCode() : 0) * 397) ^
                           (parameterTypes != null ? GetParameterTypesHashCode() : 0);
                }
            }

            private int GetParameterTypesHashCode()
            {
                unchecked
                {
                    var hashCode = 0;

                    // Mixes in each type in turn, so the same types in another order usually hash
                    // differently, which agrees with the order-sensitive equality.
                    for (var i = 0; i < parameterTypes.Length; i++)
                    {
                        hashCode = hashCode ^ parameterTypes[i].GetHashCode();
                        hashCode *= 397;
                    }

                    return hashCode;
                }
            }
        }
    }
}
