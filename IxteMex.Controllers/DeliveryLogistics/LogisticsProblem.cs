/*
 * Keeps a tagged section inside a free-text problem string, marked by a pair of "/./" tags, so
 * entries can be added or removed without touching the surrounding text. AddOrUpdateOldProblem
 * puts an empty tag pair at the front, AddProblem adds entries inside it, and the other methods
 * use IndexOfTags to find or remove it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.DeliveryLogistics
{
    internal static class LogisticsProblem
    {
        private const string TagOfProblem = "/./";

        /// <summary>
        /// Any existing tagged section is dropped first, so earlier entries are lost; e.g. "abc/./
        /// x;/./" becomes "/././.abc".
        /// </summary>
        public static string AddOrUpdateOldProblem(string oldProblem)
        {
            if (oldProblem == null)
            {
                oldProblem = string.Empty;
            }
            else if (ContainsLogisticsProblem(oldProblem))
            {
                oldProblem = RemoveLogisticsProblem(oldProblem);
            }

            oldProblem = oldProblem.Insert(0, TagOfProblem + TagOfProblem);
            return oldProblem;
        }

        /// <summary>
        /// Expects oldProblem to already hold the tag pair; each entry goes right after the first
        /// tag, so the newest comes first, e.g. "/././." plus "x" gives "/./ x;/./".
        /// </summary>
        public static string AddProblem(string oldProblem, string newProblem)
        {
            var tagsPosition = IndexOfTags(oldProblem);
            return oldProblem.Insert(tagsPosition.Key + TagOfProblem.Length,
                string.Format(" {0};", newProblem));
        }

        public static bool ContainsLogisticsProblem(string problem)
        {
            var tagsPosition = IndexOfTags(problem);
            return !problem.IsNullOrEmpty() &&
                   tagsPosition.Key != -1 && tagsPosition.Value != -1 &&
                   tagsPosition.Key < tagsPosition.Value;
        }

        /// <summary>
        /// Removes from the first tag through the end of the second; e.g. "ab/./ x;/./cd" has tags
        /// at 2 and 8, so 9 characters go, leaving "abcd".
        /// </summary>
        public static string RemoveLogisticsProblem(string problem)
        {
            var tagPosition = IndexOfTags(problem);
            return problem.Remove(tagPosition.Key, tagPosition.Value - tagPosition.Key + TagOfProblem.Length);
        }

        /// <summary>
        /// True when the text holds nothing but the tagged section.
        /// </summary>
        public static bool IsOnlyLogisticsProblem(string problem)
        {
            return ContainsLogisticsProblem(problem) && RemoveLogisticsProblem(problem).IsNullOrEmpty();
        }

        /// <summary>
        /// Returns the first tag's index and the index of the next tag after it, with -1 for a tag
        /// that is absent or for blank input.
        /// </summary>
        private static KeyValuePair<int, int> IndexOfTags(string problem)
        {
            if (problem.IsNullOrWhiteSpace())
                return new KeyValuePair<int, int>(-1, -1);
            var fistPosition = problem.IndexOf(TagOfProblem, StringComparison.Ordinal);
            if (fistPosition + TagOfProblem.Length > problem.Length)
                return new KeyValuePair<int, int>(fistPosition, -1);
            var secondPosition =
                problem.IndexOf(TagOfProblem, fistPosition + TagOfProblem.Length, StringComparison.Ordinal);
            return new KeyValuePair<int, int>(fistPosition, secondPosition);
        }
    }
}
