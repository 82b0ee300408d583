/*
 * Projects cash-server combo and document data into the API's preview data objects, one CreateFrom
 * overload per source type, with each overload calling the others for nested parts. Steps,
 * definitions and documents share one cache keyed by Id, so the same source Id yields the same
 * projected object for the life of this projector. Each of these overloads registers the new
 * object in the cache before filling its fields. Combo step items are not cached and are rebuilt
 * on every call. A null source gives null.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMex.Api.V10Preview2.Extensions;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Проектор.
    /// </summary>
    internal sealed partial class Projector
    {
        /// <summary>
        /// Shared by every cached overload. It maps a source Id to the object already built for it,
        /// and each overload casts the hit back to its own interface.
        /// </summary>
        private readonly Dictionary<System.Guid, IxteMex.Api.Data.Entity> cache = new Dictionary<System.Guid, IxteMex.Api.Data.Entity>();

        /// <summary>
        /// Builds a fresh item on each call. Optional lists that are null stay null. In Sizes,
        /// every key and each size in its list are projected separately.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Combo.IComboStepItem CreateFrom(Brarovo.CashServer.Services.Data.IComboStepItem source)
        {
            if (source == null) return null;
            return new Api.V10Preview2.Data.Combo.ComboStepItem
            {
                Position = source.Position,
                Product = CreateFrom(source.Product),
                ForbiddenModifiers = source.ForbiddenModifiers?.Select(CreateFrom).ToList(),
                Sizes = source.Sizes?.ToDictionary(kvp => CreateFrom(kvp.Key), kvp => kvp.Value.Select(CreateFrom).ToList() as IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize>),
                SizesForUnscaledCombo = source.SizesForUnscaledCombo?.Select(CreateFrom).ToList()
            };
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Combo.IComboStep CreateFrom(Brarovo.CashServer.Services.Data.IComboStep source)
        {
            if (source == null) return null;
            // A hit returns the earlier instance as is. Its fields are not refreshed from this
            // source.
            if (cache.TryGetValue(source.Id, out var cashedEntity))
                return (IxteMexApiV10::IxteMex.Api.Data.Combo.IComboStep)cashedEntity;

            var sourceComboStep = source;
            var entity = new Api.V10Preview2.Data.Combo.ComboStep(sourceComboStep.Id);
            // The step is registered while still empty, so a nested call that reaches the same Id
            // during item projection gets this instance rather than a second one.
            cache.Add(entity.Id, entity);

            entity.Name = sourceComboStep.Name;
            entity.Position = sourceComboStep.Position;
            entity.IsMainGroup = sourceComboStep.IsMainGroup;
            entity.CanSkipStep = sourceComboStep.CanSkipStep;
            entity.Items = sourceComboStep.Items.Select(CreateFrom).ToList();

            return entity;
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Combo.IComboDefinition CreateFrom(Brarovo.CashServer.Services.Data.IComboDefinition source)
        {
            if (source == null) return null;
            if (cache.TryGetValue(source.Id, out var cashedEntity))
                return (IxteMexApiV10::IxteMex.Api.Data.Combo.IComboDefinition)cashedEntity;

            var sourceComboDefinition = source;
            var entity = new Api.V10Preview2.Data.Combo.ComboDefinition(sourceComboDefinition.Id);
            // The definition is cached before its category, scale, sizes and steps are projected,
            // for the same reason as in the step overload.
            cache.Add(entity.Id, entity);

            entity.Name = sourceComboDefinition.Name;
            entity.Sku = sourceComboDefinition.Sku;
            entity.Category = CreateFrom(sourceComboDefinition.Category);
            entity.Position = sourceComboDefinition.Position;
            // Only the label's name is kept, and a missing label gives a null string.
            entity.PickListLabel = sourceComboDefinition.PickListLabel?.Name;
            entity.Scale = CreateFrom(sourceComboDefinition.Scale);
            entity.Sizes = sourceComboDefinition.Sizes?.Select(CreateFrom).ToList();
            entity.ShowHintForMissingSteps = sourceComboDefinition.ShowHintForMissingSteps;
            // Steps go through the cached step overload, so a step shared by several definitions
            // becomes one shared instance.
            entity.Steps = sourceComboDefinition.Steps.Select(CreateFrom).ToList();

            return entity;
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument CreateFrom(Brarovo.CashServer.Services.Data.Documents.IDocumentEntity source)
        {
            if (source == null) return null;
            if (cache.TryGetValue(source.Id, out var cashedEntity))
                return (IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument)cashedEntity;

            var sourceDocument = source;
            var entity = new Api.V10Preview2.Data.Documents.Document(sourceDocument.Id);
            cache.Add(entity.Id, entity);

            // The source's nested document type is mapped to the API enum by the extension. Only
            // Type and Number are copied onto the document.
            entity.Type = sourceDocument.Type.DocumentType.ToApiDocumentType();
            entity.Number = sourceDocument.Number;

            return entity;
        }
    }
}
