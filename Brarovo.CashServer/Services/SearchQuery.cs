using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Используется для построения простых поисковых запросов, совместимых с Apache Lucene.
    /// </summary>
    public sealed class SearchQuery<T>
    {
        /// <summary>
        /// Базовое высказывание (предложение) поискового запроса.
        /// </summary>
        private class Proposition
        {
            /// <summary>
            /// Непосредственный родитель в цепочки высказываний.
            /// </summary>
            protected internal Proposition Parent { protected get; set; }

            /// <summary>
            /// Строковое представление для запроса.
            /// </summary>
            protected virtual string Value { get; }

            /// <summary>
            /// конструктор по умолчанию
            /// </summary>
            protected Proposition()
            {
            }

            /// <summary>
            /// Создает простое высказывание.
            /// </summary>
            /// <param name="value">поисковая строка</param>
            /// <param name="prefix">искать с начала</param>
            /// <param name="props">выражения для фильтеров</param>
            internal Proposition(string value, bool prefix, params Expression<Func<T, object>>[] props)
            {
                // Example: props Name and Surname, value ab"c, prefix true gives {Name Surname} :
                // "ab\"c"*. Without props the field group is left out.
                var sb = new StringBuilder();
                if (props != null && props.Length > 0)
                {
                    IEnumerable<String> fields = props.Select(ExpressionHelper.GetPropertyName);
                    sb.Append("{").AppendJoin(" ", fields).Append("} : "); //формат записи полей см. здесь: https://lucene.apache.org/core/2_9_4/queryparsersyntax.html#Field Grouping 
                }
                // Backslashes are escaped before quotes; the reverse order would double the
                // backslash added for each quote. A null value becomes an empty quoted phrase.
                var escapedValue = value?.Replace("\\", "\\\\").Replace("\"", "\\\"");
                sb.Append("\"" + escapedValue + "\""); //поисковое выражение должно быть записано в двойных кавычках
                if (prefix)
                {
                    sb.Append("*"); //* - символ подстановки, означающий произвольное окончание поисковой строки
                }
                Value = sb.ToString();
            }

            /// <summary>
            /// Возвращает строковое представление для запроса.
            /// </summary>
            /// <returns>строковое представление для запроса</returns>
            public override string ToString()
            {
                return Value;
            }
        }

        /// <summary>
        /// Базовый класс для высказывания (предложения) содержащего условие
        /// </summary>
        private abstract class Condition : Proposition
        {
            private List<SearchQuery<T>> Operands { get; } = 
                new List<SearchQuery<T>>();

            /// <param name="args">слова сочтные оператором</param>
            /// <exception cref="ArgumentNullException"><paramref name="args"/> имеет значение <c>null</c>.</exception>
            protected Condition(params SearchQuery<T>[] args)
            {
                // An empty array is allowed and renders as an empty string. A null element fails
                // below when its proposition is read.
                if (args == null) throw new ArgumentNullException(nameof(args));
                if (args.Length != 0)
                {
                    foreach (SearchQuery<T> item in args)
                    {
                        // Parent is set on the operand's proposition so that a nested condition
                        // can decide on its brackets. If the same query is used in two conditions,
                        // Parent points to the last one.
                        item.proposition.Parent = this;
                        Operands.Add(item);
                    }
                }
            }

            /// <summary>
            /// Возвращает строковое представление для запроса.
            /// Добавляет заданные скобки при вложенных запросах
            /// </summary>
            /// <returns>строковое представление для запроса</returns>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                int opCount = Operands.Count;
                if (opCount > 0)
                {
                    sb.Append(Operands[0]);
                    for (int i = 1; i < opCount; i++)
                    {
                        // Value is the operator word, so three operands render as A OR B OR C.
                        sb.Append($" {Value} {Operands[i]}");
                    }
                    // A top-level condition has a null Parent and is never bracketed.
                    if (IsNeedBrackets(this, Parent))
                    {
                        SetBrackets(sb);
                    }
                }
                return sb.ToString();
            }

            private static void SetBrackets(StringBuilder sb)
            {
                // The second insert uses the length after "(" was added, so the closing bracket
                // goes at the very end.
                sb.Insert(0, "(").Insert(sb.Length, ")");
            }
        }

        /// <summary>
        /// Логическое условие И
        /// </summary>
        private sealed class And : Condition
        {
            protected override string Value { get; } = "AND";

            public And(SearchQuery<T> p1, SearchQuery<T> p2)
                : base(new SearchQuery<T>[] { p1, p2 })
            {
            }

            /// <summary>
            /// ToArray throws on a null sequence; the public CreateAnd and CreateOr check for null
            /// first.
            /// </summary>
            public And(IEnumerable<SearchQuery<T>> args)
                : base(args.ToArray())
            {
            }

            public And(params SearchQuery<T>[] args)
                : base(args)
            {
            }
        }

        /// <summary>
        /// Логическое условие ИЛИ
        /// </summary>
        private sealed class Or : Condition
        {
            protected override string Value { get; } = "OR";

            public Or(SearchQuery<T> p1, SearchQuery<T> p2)
                : base(new SearchQuery<T>[] { p1, p2 })
            {
            }

            public Or(IEnumerable<SearchQuery<T>> args)
                : base(args.ToArray())
            {
            }

            public Or(params SearchQuery<T>[] args)
                : base(args)
            {
            }
        }

        private readonly Proposition proposition;

        /// <summary>
        /// Wraps an And or Or condition built by the Create methods; plain terms use the other
        /// constructor.
        /// </summary>
        private SearchQuery(Proposition proposition)
        {
            this.proposition = proposition;
        }

        private SearchQuery(string value, bool prefix, params Expression<Func<T, object>>[] props)
        {
            this.proposition = new Proposition(value, prefix, props);
        }

        /// <summary>
        /// Создает выражение запроса.
        /// </summary>
        /// <remarks>
        /// Фильтр полей запроса работает только, если в индексе включены поля для фильтрации.
        /// </remarks>
        /// <param name="value">Значение для поиска по индексу.</param>
        /// <param name="prefix">Искать по префиксу.</param>
        /// <param name="props">Фильтры полей запроса.</param>
        public static SearchQuery<T> CreateQuery(string value, bool prefix, params Expression<Func<T, object>>[] props)
        {
            return new SearchQuery<T>(value, prefix, props);
        }

        /// <summary>
        /// Создает выражение для запроса с логическим ИЛИ.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="first"/> имеет значение <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="second"/> имеет значение <c>null</c>.</exception>
        public static SearchQuery<T> CreateOr(SearchQuery<T> first, SearchQuery<T> second)
        {
            if (first == null) throw new ArgumentNullException(nameof(first));
            if (second == null) throw new ArgumentNullException(nameof(second));

            return new SearchQuery<T>(new Or(first, second));
        }

        /// <summary>
        /// Создает выражение для запроса с логическим ИЛИ.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> имеет значение <c>null</c>.</exception>
        public static SearchQuery<T> CreateOr(IEnumerable<SearchQuery<T>> values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));

            return new SearchQuery<T>(new Or(values));
        }

        /// <summary>
        /// Создает выражение для запроса с логическим И.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="first"/> имеет значение <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="second"/> имеет значение <c>null</c>.</exception>
        public static SearchQuery<T> CreateAnd(SearchQuery<T> first, SearchQuery<T> second)
        {
            if (first == null) throw new ArgumentNullException(nameof(first));
            if (second == null) throw new ArgumentNullException(nameof(second));

            return new SearchQuery<T>(new And(first, second));
        }

        /// <summary>
        /// Создает выражение для запроса с логическим И.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> имеет значение <c>null</c>.</exception>
        public static SearchQuery<T> CreateAnd(IEnumerable<SearchQuery<T>> values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));

            return new SearchQuery<T>(new And(values));
        }

        /// <summary>
        /// вернет истину, когда элемент является логическим ИЛИ
        /// и его родитель является логическим И.
        /// Это нюанс обработки скобок в запросах. Обе этих вещи в рамках запроса вместе использовать нельзя. 
        /// https://issues.apache.org/jira/browse/LUCENE-1158
        /// </summary>
        /// <param name="item">текущий элемент запроса</param>
        /// <param name="parent">непосредственный родитель текущего элемента в таблице запроса</param>
        static bool IsNeedBrackets(Proposition item, Proposition parent)
        {
            // Only an Or inside an And is bracketed. For example, And(x, Or(y, z)) gives x AND (y
            // OR z), while an And inside an Or stays unbracketed.
            return item is Or && parent is And;
        }

        /// <summary>
        /// Возвращает строковое представление для запроса.
        /// </summary>
        /// <returns>строковое представление для запроса</returns>
        public override string ToString()
        {
            return proposition.ToString();
        }
    }
}
