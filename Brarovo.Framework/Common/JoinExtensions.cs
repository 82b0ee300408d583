using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
    /// <summary>Joins and orderings of one sequence by the keys of another.</summary>
    public static class JoinExtensions
    {
        /// <summary>
        /// Each left item, in order, with each right item of its key, or with nothing when no right
        /// item has its key.
        /// </summary>
        public static IEnumerable<Pair<TLeft, Maybe<TRight>>> LeftOuterJoin<TLeft, TRight, TKey>(
            this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TKey> leftKey, Func<TRight, TKey> rightKey)
        {
            var rightByKey = right.ToLookup(rightKey);
            foreach (var leftItem in left)
            {
                var matches = rightByKey[leftKey(leftItem)];
                if (!matches.Any())
                    yield return Tuples.Pair(leftItem, Maybe<TRight>.Empty);
                foreach (var rightItem in matches)
                    yield return Tuples.Pair(leftItem, Maybe<TRight>.Return(rightItem));
            }
        }

        /// <inheritdoc cref="LeftOuterJoin{TLeft, TRight, TKey}(IEnumerable{TLeft}, IEnumerable{TRight}, Func{TLeft, TKey}, Func{TRight, TKey})"/>
        public static IEnumerable<TResult> LeftOuterJoin<TLeft, TRight, TKey, TResult>(
            this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TKey> leftKey, Func<TRight, TKey> rightKey,
            Func<Pair<TLeft, Maybe<TRight>>, TResult> resultSelector) =>
            left.LeftOuterJoin(right, leftKey, rightKey).Select(resultSelector);

        /// <summary>
        /// Each right item, in order, with each left item of its key, or with nothing when no left
        /// item has its key.
        /// </summary>
        public static IEnumerable<Pair<Maybe<TLeft>, TRight>> RightOuterJoin<TLeft, TRight, TKey>(
            this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TKey> leftKey, Func<TRight, TKey> rightKey) =>
            right.LeftOuterJoin(left, rightKey, leftKey).Select(p => Tuples.Pair(p.Second, p.First));

        /// <inheritdoc cref="RightOuterJoin{TLeft, TRight, TKey}(IEnumerable{TLeft}, IEnumerable{TRight}, Func{TLeft, TKey}, Func{TRight, TKey})"/>
        public static IEnumerable<TResult> RightOuterJoin<TLeft, TRight, TKey, TResult>(
            this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TKey> leftKey, Func<TRight, TKey> rightKey,
            Func<Pair<Maybe<TLeft>, TRight>, TResult> resultSelector) =>
            left.RightOuterJoin(right, leftKey, rightKey).Select(resultSelector);

        /// <summary>The items, in order, whose key no item of <paramref name="other"/> has.</summary>
        public static IEnumerable<T> Except<T, TKey>(this IEnumerable<T> items, IEnumerable<T> other, Func<T, TKey> keySelector)
        {
            var otherKeys = new HashSet<TKey>(other.Select(keySelector));
            return items.Where(item => !otherKeys.Contains(keySelector(item)));
        }

        /// <summary>
        /// The items in the order their keys stand in the template; items whose key the template
        /// lacks come last, in their own order.
        /// </summary>
        public static IEnumerable<T> OrderByTemplate<T, TTemplate, TKey>(
            this IEnumerable<T> items, IEnumerable<TTemplate> template, Func<T, TKey> itemKey, Func<TTemplate, TKey> templateKey)
        {
            var positions = new Dictionary<TKey, int>();
            var position = 0;
            foreach (var templateItem in template)
            {
                var key = templateKey(templateItem);
                if (key != null && !positions.ContainsKey(key))
                    positions.Add(key, position);
                position++;
            }
            return items.OrderBy(item =>
            {
                var key = itemKey(item);
                return key != null && positions.TryGetValue(key, out var found) ? found : int.MaxValue;
            });
        }
    }
}
