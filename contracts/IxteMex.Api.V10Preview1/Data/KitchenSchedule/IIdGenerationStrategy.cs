using System;

namespace IxteMex.Api.Data.KitchenSchedule
{
    /// <summary>
    /// Gives the ids of the entities an edit creates from the ids they are known by.
    /// </summary>
    public interface IIdGenerationStrategy
    {
        Guid GenerateIdFor(Guid id);

        bool TryGetExistingIdFor(Guid newId, out Guid oldId);

        void Reset();
    }
}
