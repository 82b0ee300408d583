/*
 * Counts how often each predefined Guid is in use, rising on Add and falling on Remove, and throws
 * DuplicatedIdException when an id is in use twice. Ids and IsEmpty see only ids with a positive
 * count.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal class UsedPredefinedIds
    {
        private Dictionary<Guid, int> GuidByUsedCount { get; } = new Dictionary<Guid, int>(Brarovo.Framework.Common.GuidComparer.Default);

        /// <summary>
        /// Builds a new list on each read, walking the whole dictionary.
        /// </summary>
        public IReadOnlyCollection<Guid> Ids => GuidByUsedCount.Where(x => x.Value > 0).Select(x => x.Key).ToList();

        public bool IsEmpty() => Ids.Count == 0;

        public void CheckAndThrowExceptionIfNeed(Guid id)
        {
            if (GuidByUsedCount.ContainsKey(id) && GuidByUsedCount[id] > 0)
            {
                ThrowExceptionPredefinedIdDuplicated(id);
            }
        }

        public void ThrowExceptionPredefinedIdDuplicated(Guid id)
        {
            throw new DuplicatedIdException(id);
        }

        public void Add(Guid id)
        {
            if (GuidByUsedCount.ContainsKey(id))
            {
                GuidByUsedCount[id]+= 1;

                // A second Add with no Remove between takes the count from 1 to 2 and throws,
                // keeping the raised count.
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
                // An unseen id starts at -1, so a later Add brings it to 0 and it stays out of
                // Ids.
                GuidByUsedCount.Add(id, -1);
            }
        }
    }
}
