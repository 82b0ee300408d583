/*
 * Counts uses of predefined GUIDs and throws DuplicatedIdException when an id is used twice. Add
 * increments a count and Remove decrements it. Ids reports only ids whose count is positive. A
 * Remove before any Add stores -1, so a later Add brings the count to 0 without marking the id
 * used.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    internal class UsedPredefinedIds
    {
        private Dictionary<Guid, int> GuidByUsedCount { get; } =
            new Dictionary<Guid, int>(GuidComparer.Default);

        /// <summary>
        /// Builds a new list on every call, so IsEmpty does the same work.
        /// </summary>
        public IReadOnlyCollection<Guid> Ids =>
            GuidByUsedCount.Where(x => x.Value > 0).Select(x => x.Key)
                .ToList();

        public bool IsEmpty()
        {
            return Ids.Count == 0;
        }

        public void CheckAndThrowExceptionIfNeed(Guid id)
        {
            // An absent, zero or negative count passes without throwing.
            if (GuidByUsedCount.ContainsKey(id) && GuidByUsedCount[id] > 0)
                ThrowExceptionPredefinedIdDuplicated(id);
        }

        public void ThrowExceptionPredefinedIdDuplicated(Guid id)
        {
            throw new DuplicatedIdException(id);
        }

        public void Add(Guid id)
        {
            if (GuidByUsedCount.ContainsKey(id))
            {
                GuidByUsedCount[id]++;

                // The increment comes before this check, so a throw leaves the raised count in
                // place. For example, a count of 1 becomes 2 and throws, while 0 becomes 1 and
                // does not.
                if (GuidByUsedCount[id] >= 2)
                {
                    ThrowExceptionPredefinedIdDuplicated(id);
                }
            }
            else
            {
                GuidByUsedCount.Add(id, 1);
            }
        }

        public void Remove(Guid id)
        {
            if (GuidByUsedCount.ContainsKey(id))
            {
                GuidByUsedCount[id]--;
            }
            else
            {
                GuidByUsedCount.Add(id, -1);
            }
        }
    }
}
