using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using DynamicExpression = System.Linq.Dynamic.DynamicExpression;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, который выполняет проверку, определяет соответствующий тип результата выполнения и создает правильное выражение лямбда для его использования.
    /// <para/>
    /// Выполняется конвертация сложных объектов в линейный вариант.
    /// </summary>
    public sealed class LambdaConverter : IValueConverter
    {
        /// <summary>
        /// Представляет разделитель для выражений.
        /// </summary>
        private const char ExpressionsSeparator = ';';
        /// <summary>
        /// This cache of compiled expressions is shared by every converter instance and the static
        /// multi-value Invoke. It is keyed by expression text together with the runtime argument
        /// types, so one expression used with both an int and a string compiles twice. Dictionary
        /// is not synchronized, so access is expected on a single thread.
        /// </summary>
        private static readonly Dictionary<Key, Delegate> Converters = new Dictionary<Key, Delegate>();

        /// <summary>
        /// Конвертирует значение.
        /// </summary>
        /// <param name="value">Значение, созданное источником привязки.</param>
        /// <param name="targetType">Тип свойства целевой привязки.</param>
        /// <param name="parameter">Параметр конвертера.
        /// Может быть строкой или одним из типов: <see cref="Delegate"/> или <see cref="LambdaExpression"/>
        /// </param>
        /// <param name="culture">Информация о конкретном языке и региональных параметрах, которые будут использоваться в преобразователе</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A delegate or lambda parameter is invoked directly with the value. The lambda form
            // is compiled again on every call, because it is not cached.
            if (parameter is Delegate) return ((Delegate)parameter).DynamicInvoke(value);
            if (parameter is LambdaExpression) return ((LambdaExpression)parameter).Compile().DynamicInvoke(value);
            // Only the text before the first ';' is the forward expression. For example, "it >
            // 0;it" converts with "it > 0". A null parameter throws here.
            return Invoke(parameter.ToString().Split(ExpressionsSeparator)[0], value);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4", Justification = "Обоснование")]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text after the first ';' is the back expression, so ConvertBack needs
            // "forward;back". Anything after a second ';' is ignored.
            var strings = parameter.ToString().Split(ExpressionsSeparator);
            if (strings.Length < 2) throw new NotSupportedException();
            return Invoke(strings[1], value);
        }

        /// <summary>
        /// Выполняет правильное создание выражения лямбда на основе полученного параметра в конвертере и передачу его на исполнение.
        /// </summary>
        /// <param name="exprString">Строка параметра.</param>
        /// <param name="value">Значение.</param>
        private static object Invoke(string exprString, object value)
        {
            // While a binding is unresolved the result stays UnsetValue, and nothing is parsed or
            // cached.
            if (Equals(value, DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;
            // The key uses the value's runtime type, and a null value counts as object. A null and
            // a non-null value therefore compile separate lambdas.
            var key = GetKey(exprString, value);
            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
            {
                return converter.DynamicInvoke(value);
            }
            // The expression is parsed with the value's type as its single parameter and an object
            // result, so a value-type result is boxed.
            converter = DynamicExpression
                .ParseLambda(GetType(value), typeof(object), exprString)
                .Compile();
            Converters[key] = converter;
            return converter.DynamicInvoke(value);
        }

        /// <summary>
        /// Возвращает выполняющийся код для класса Converter.
        /// </summary>
        public static object Invoke(string exprString, object[] values)
        {
            // The expression is evaluated only when every binding has resolved.
            if (values.Contains(DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;
            var key = GetKey(exprString, values);
            Delegate converter;
            if (Converters.TryGetValue(key, out converter))
            {
                return converter.DynamicInvoke(values);
            }
            // The parameters are named x0, x1 and so on in binding order. For example, "x0 + x1"
            // adds the first two values. Reordering bindings changes what the names refer to.
            converter = DynamicExpression
                .ParseLambda(values.Select((v, i) => System.Linq.Expressions.Expression.Parameter(GetType(v), GetName(i))).ToArray(), typeof(object), exprString)
                .Compile();
            Converters[key] = converter;
            // The values array is passed as the argument list, so its length must match the number
            // of parameters used to compile the lambda.
            return converter.DynamicInvoke(values);
        }

        private static Type GetType(object o)
        {
            // Null maps to object so that null values still produce a usable parameter type and
            // cache key.
            return o == null ? typeof(object) : o.GetType();
        }

        private static string GetName(int i)
        {
            return string.Concat("x", i.ToString());
        }

        private static Key GetKey(string exprString, params object[] values)
        {
            return new Key(exprString, values.Select(GetType).ToArray());
        }

        #region Private structs

        /// <summary>
        /// Представляет структуру для внутреннего использования в классе.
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

            /// <summary>
            /// Определяет равенство ключа другому указанному объекту.
            /// </summary>
            /// <param name="obj">Объект для сравнения с текущим объектом.</param>
            /// <returns>true, если указанный объект совпадает с данным экземпляром; иначе — false.</returns>
            public override bool Equals(object obj)
            {
                if (!(obj is Key)) return false;
                return Equals((Key)obj);
            }

            /// <summary>
            /// Определяет равенство ключа другому указанному ключу.
            /// </summary>
            /// <param name="other">Объект для сравнения с данным объектом.</param>
            /// <returns>true, если параметр other совпадает с данным ключом; иначе — false.</returns>
            public bool Equals(Key other)
            {
                // Two keys are equal only when the expression text matches exactly and the type
                // sequences match in order and length.
                return Equals(other.expression, expression) && EqualParameters(other.parameterTypes, parameterTypes);
            }

            /// <summary>
            /// Определяет равенство переданных типов данных и типов текущего объекта.
            /// </summary>
            /// <param name="otherParameterTypes">Объект для сравнения с данным объектом.</param>
            /// <param name="types">Типы передаваемых данных.</param>
            /// <returns>true, если типы совпадают; иначе — false.</returns>
            private static bool EqualParameters(Type[] otherParameterTypes, Type[] types)
            {
                // Reference equality short-circuits here, and it also covers the case where both
                // arrays are null. Only one null array would throw at Length.
                if (otherParameterTypes == types) return true;
                if (otherParameterTypes.Length != types.Length) return false;
                for (int i = 0; i < otherParameterTypes.Length; i++)
                {
                    if (types[i] != otherParameterTypes[i]) return false;
                }
                return true;
            }

            /// <summary>
            /// Возвращает хэш-код для данного экземпляра.
            /// </summary>
            /// <returns>32-разрядное целое со знаком, представляющее хэш-код для текущего ключа.</returns>
            public override int GetHashCode()
            {
                // The expression hash is multiplied by 397 before the XOR, so that the text and
                // the types both contribute to the hash.
                return (expression != null ? expression.GetHashCode() : 0) * 397 ^ (parameterTypes != null ? GetParameterTypesHashCode() : 0);
            }

            private int GetParameterTypesHashCode()
            {
                var hash = 0;
                // Each type is XORed in and the running value is then multiplied by 397, so the
                // same types in a different order usually hash differently.
                for (int i = 0; i < parameterTypes.Length; i++)
                {
                    hash ^= parameterTypes[i].GetHashCode();
                    hash *= 397;
                }
                return hash;
            }
        }

        #endregion
    }
}
