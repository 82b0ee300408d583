/*
 * Counts how often each Guid is in use so that a predefined id is held at most once. Add
 * increments a count and throws ConstraintViolationException once it reaches 2; Remove decrements,
 * storing -1 for an unseen id, so a later Add brings that id to 0 rather than 1. Ids and IsEmpty
 * consider only positive counts.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8
{
    class UsedPredefinedIds
    {
        private Dictionary<Guid, int> GuidByUsedCount { get; } = new Dictionary<Guid, int>(GuidComparer.Default);

        public IReadOnlyCollection<Guid> Ids => this.GuidByUsedCount.Where(x=>x.Value>0).Select(x => x.Key).ToList();

        public bool IsEmpty() => this.Ids.Count == 0;
 
        /// <summary>
        /// Only checks, never changes counts; it throws when the id's count is already positive.
        /// </summary>
        public void CheckAndThrowExceptionIfNeed(Guid id)
        {
            if (this.GuidByUsedCount.ContainsKey(id) && this.GuidByUsedCount[id] > 0)
            {
                this.ThrowExceptionPredefinedIdDuplicated(id);
            }
        }

        /// <summary>
        /// CallerArgumentExpression fills name with the caller's argument text, so calls made in
        /// this class produce "Not unique parameter id - '&lt;guid&gt;'."
        /// </summary>
        public void ThrowExceptionPredefinedIdDuplicated(Guid id, [CallerArgumentExpression("id")] string name = null)
        {
            throw new ConstraintViolationException($"Not unique parameter {name} - '{id}'.");
        }

        public void Add(Guid id)
        {
            if (this.GuidByUsedCount.ContainsKey(id))
            {
                this.GuidByUsedCount[id]++;
                if (this.GuidByUsedCount[id] >= 2)
                {
                    this.ThrowExceptionPredefinedIdDuplicated(id);
                }
            }
            else
            {
                this.GuidByUsedCount.Add(id, 1);
            }
        }

        public void Remove(Guid id)
        {
            if (this.GuidByUsedCount.ContainsKey(id))
            {
                this.GuidByUsedCount[id]--;
            }
            else
            {
                // Example: calling Remove then Add on a new id leaves its count at 0, so it is not
                // listed in Ids.
                this.GuidByUsedCount.Add(id, -1);
            }
        }
    }
}
