/*
 * Translates entity ids through a fixed old-to-new mapping supplied at construction. Forward
 * lookups must find a non-empty new id or throw InternalServerException, while reverse lookups
 * scan the mapping's values to recover the old id; both take the same lock.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

using Brarovo.Framework.Common;
using IxteMex.Api.Data.KitchenSchedule;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Генерирует id будущих сущностей на основе входного mapping <old id> : <new id>.
    /// </summary>
    internal class IdsMappingIdGenerationStrategy : IIdGenerationStrategy
    {
        /// <summary>
        /// A null mapping is rejected here, so every later lookup can rely on the dictionary being
        /// present.
        /// </summary>
        public IdsMappingIdGenerationStrategy([NotNull] IReadOnlyDictionary<Guid, Guid> idsMapping)
        {
            mapping = idsMapping
                      ?? throw new ArgumentNullException(nameof(idsMapping));
        }

        /// <summary>
        /// Shared lock object for both lookups, so a forward and a reverse lookup never run on the
        /// mapping at the same time.
        /// </summary>
        private readonly object syncRoot = new object();
        [NotNull] private readonly IReadOnlyDictionary<Guid, Guid> mapping;

        /// <summary>
        /// The id is never passed through unchanged. Example: with mapping {A: B}, GenerateIdFor(A)
        /// returns B; an id absent from the mapping, or one mapped to Guid.Empty, throws instead.
        /// </summary>
        public Guid GenerateIdFor(Guid id)
        {
            lock (syncRoot)
            {
                if (mapping.TryGetValue(id, out var result))
                {
                    return result.Equals(Guid.Empty)
                        ? throw new
                            InternalServerException(
                                $"Server returned {nameof(Guid.Empty)} as new id for entity with id {id}")
                        : result;
                }

                throw new InternalServerException($"Server hasn't returned new id for entity with id {id}");
            }
        }

        /// <summary>
        /// Linear scan over the values, so cost grows with the mapping size. If several old ids map
        /// to the same new id, the first pair the dictionary enumerates wins.
        /// </summary>
        public bool TryGetExistingIdFor(Guid newId, out Guid oldId)
        {
            lock (syncRoot)
            {
                foreach (var pair in mapping)
                {
                    if (newId.Equals(pair.Value))
                    {
                        oldId = pair.Key;
                        return true;
                    }
                }

                // On a miss the out value falls back to the new id itself, so callers that ignore
                // the result still get a usable id.
                oldId = newId;
                return false;
            }
        }

        public void Reset()
        {
        }
    }
}
