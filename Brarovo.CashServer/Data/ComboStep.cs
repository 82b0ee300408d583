/*
 * Turns a combo group received from RMS into a server-side combo step that holds its items as
 * resolved server entities. ConvertFrom first reads the base persisted fields, then copies the
 * scalar settings, then builds one ComboStepItem per source item in position order. Each product
 * and size reference in an item is swapped for its server entity through the deserialization cache
 * passed in, so that cache must already be able to resolve them. ComboStepItem is a plain holder
 * that keeps the resolved values exactly as it receives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ComboStep : ServerEntity, IRmsAssignable<ComboGroup>, IComboStep
    {
        /// <summary>
        /// Stored as a localizable string, and Name returns its resolved Value; it is only assigned
        /// in ConvertFrom.
        /// </summary>
        private LocalizableString name;

        /// <summary>
        /// Наименование шага
        /// </summary>
        public string Name
        {
            get => name.Value;
        }

        /// <summary>
        /// Отображаемая позиция
        /// </summary>
        public int Position { get; private set; }

        /// <summary>
        /// Это главный состав с основными блюдами
        /// </summary>
        public bool IsMainGroup { get; private set; }

        /// <summary>
        /// Показывать кнопку "Пропустить шаг"
        /// </summary>
        public bool CanSkipStep { get; private set; }

        /// <summary>
        /// Состав комбо
        /// </summary>
        public IReadOnlyCollection<IComboStepItem> Items { get; private set; } = Array.Empty<IComboStepItem>();

        /// <summary>
        /// Идентификатор комбо
        /// </summary>
        public Guid ComboDefinitionId { get; private set; }

        /// <summary>
        /// Конвертация из объекта типа <see cref="ComboGroup"/>, полученного из RMS.
        /// </summary>
        /// <param name="source">Исходный объект</param>
        /// <param name="cache">Десериализационный кэш сущностей CashServer по их идентификаторам</param>
        public void ConvertFrom(ComboGroup source, IDeserializationContext cache)
        {
            // The base-class read of the source's persisted fields runs before the step-specific
            // fields are filled in.
            ReadPersistedEntityFields(source);

            name = LocalizableString.FromLocalizableValue(source.Name);
            Position = source.Position;
            IsMainGroup = source.MainGroup;
            CanSkipStep = source.SkipStep;
            // Dereferences source.Combo, so the source must have its combo set or this line
            // throws.
            ComboDefinitionId = source.Combo.Id;

            // A null item list becomes an empty list. Otherwise items are sorted by Position in
            // ascending order, so source positions 3, 1, 2 come out as 1, 2, 3, and items with
            // equal positions keep their source order because OrderBy is stable.
            Items = source.Items == null ? new List<IComboStepItem>() : source.Items.OrderBy(item => item.Position).Select(
                item =>
                {
                    // A null list of forbidden modifiers stays null rather than becoming empty.
                    // Otherwise each entry is resolved to its server Product through the cache.
                    var forbiddenModifiers = item.ForbiddenModifiers?.Select(p => cache.GetServerEntityFor<Product, Brarovo.Data.Product>(p)).ToList();
                    // Both keys and values are resolved through the cache. ToDictionary throws if
                    // two source keys resolve to the same server size, and a null source map stays
                    // null.
                    var sizes = item.Sizes?.ToDictionary(
                        kvp => (IProductSize)cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(kvp.Key),
                        kvp => kvp.Value.Select(s => cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(s)).ToList() as IReadOnlyCollection<IProductSize>);
                    // Only this list drops sizes that resolve to null. The forbidden-modifier and
                    // size-map conversions keep whatever the cache returns.
                    var sizesForUnscaledCombo = item.SizesForUnscaledCombo?.Select(s => cache.GetServerEntityFor<ProductSize, Brarovo.Data.ProductSize>(s)).Where(ps => ps != null).ToList();

                    return new ComboStepItem(
                        item.Position,
                        cache.GetServerEntityFor<Product, Brarovo.Data.Product>(item.Product),
                        forbiddenModifiers,
                        sizes,
                        sizesForUnscaledCombo
                    );
                }).ToList();
        }
    }

    /// <summary>
    /// Holds one item of a combo step. The setters are private, so the values are fixed once the
    /// public constructor sets them.
    /// </summary>
    public sealed class ComboStepItem : IComboStepItem
    {
        public int Position { get; private set; }
        public IProduct Product { get; private set; }
        public IReadOnlyCollection<IProduct> ForbiddenModifiers { get; private set; }
        public IReadOnlyDictionary<IProductSize, IReadOnlyCollection<IProductSize>> Sizes { get; private set; }
        public IReadOnlyCollection<IProductSize> SizesForUnscaledCombo { get; private set; }

        /// <summary>
        /// Cannot be called from outside the class, so other code can only build instances through
        /// the five-argument constructor.
        /// </summary>
        private ComboStepItem()
        {
        }

        /// <summary>
        /// Stores each argument by reference without null checks or copying, so null collections
        /// stay null.
        /// </summary>
        public ComboStepItem(
            int position,
            IProduct product,
            IReadOnlyCollection<IProduct> forbiddenModifiers,
            IReadOnlyDictionary<IProductSize, IReadOnlyCollection<IProductSize>> sizes,
            IReadOnlyCollection<IProductSize> sizesForUnscaledCombo)
        {
            Position = position;
            Product = product;
            ForbiddenModifiers = forbiddenModifiers;
            Sizes = sizes;
            SizesForUnscaledCombo = sizesForUnscaledCombo;
        }
    }
}
