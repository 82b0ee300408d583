/*
 * Builds the kitchen screen's view of order items. It wraps products, modifiers, compound items,
 * components and comments in block display models, and builds their names and status-tagged text
 * runs. It also computes grouping keys and splits a flat, ordered item array into display chunks.
 * GetBlockItemsFor walks the array: it asks GetChunk for the chunk starting at the current index
 * (a cooking item plus the consecutive modifiers it owns), turns that chunk into block items, and
 * advances by the number of order items those blocks account for. The text helpers all pass
 * through CalculateItemText and CreateRunWithStatus, so every piece of text carries its own
 * kitchen status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.AttachedServices;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Методы-расширения для UI-моделей элементов блюд...
    /// </summary>
    internal static class KitchenOrderItemModelExtensions
    {
        #region KitchenOrderItemModel→UI-models

        // Возвращает элементы вместе с зависимыми от них элементами
        internal static IEnumerable<IKitchenOrderItemModel> WithDependents(
            this IEnumerable<IKitchenOrderItemModel> items)
        {
            // This check runs at call time because the method is not an iterator; a null element
            // in the sequence only throws later, when the private overload reaches it during
            // enumeration.
            if (items == null) throw new ArgumentNullException(nameof(items));

            // Each input item expands in place into itself plus its dependents, so the output
            // keeps the input order with dependents inserted after their item.
            return items.SelectMany(WithDependents);
        }

        private static IEnumerable<IKitchenOrderItemModel> WithDependents(this IKitchenOrderItemModel item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            // Cooking models delegate to the cooking-model overload; any other item yields a
            // one-element sequence with just itself.
            return item is IKitchenOrderItemCookingModel primary
                ? KitchenOrderItemCookingModelExtensions.WithDependents(primary)
                : item.AsSequence();
        }

        /// <summary>
        /// Функция, возвращающая перечисление себя и независимых связанных элементов.
        /// </summary>
        internal static IEnumerable<IKitchenOrderItemModel> WithSeparates(
            this IEnumerable<IKitchenOrderItemModel> items)
        {
            // Same eager check as in WithDependents; a null element throws only when the public
            // single-item overload reaches it during enumeration.
            if (items == null) throw new ArgumentNullException(nameof(items));

            // Expands each item into itself plus its separate related items, keeping the input
            // order.
            return items.SelectMany(WithSeparates);
        }

        /// <summary>
        /// Функция, возвращающая перечисление себя и независимых связанных элементов.
        /// </summary>
        public static IEnumerable<IKitchenOrderItemModel> WithSeparates(this IKitchenOrderItemModel item)
        {
            // Unlike the sequence overload, this one is public, so it guards its own argument.
            if (item == null) throw new ArgumentNullException(nameof(item));

            // Only cooking models have separate related items to add; anything else is returned
            // alone.
            return item is IKitchenOrderItemCookingModel primary
                ? KitchenOrderItemCookingModelExtensions.WithSeparates(primary)
                : item.AsSequence();
        }

        /// <summary>
        /// isStub chooses the copy variant of the block model instead of the live one, for both
        /// products and compound items.
        /// </summary>
        internal static IKitchenBlockOrderItemModel GetUIWrapper(this IKitchenOrderItemModel cooking,
            bool isStub)
        {
            if (cooking == null) throw new ArgumentNullException(nameof(cooking));

            if (cooking is IKitchenOrderItemProductModel product) return isStub
                ? new KitchenBlockProductCopyModel(product)
                : new KitchenBlockProductModel(product);
            if (cooking is IKitchenOrderItemCompoundModel compound) return isStub
                ? new KitchenBlockCompoundCopyModel(compound)
                : new KitchenBlockCompoundModel(compound);

            // An item that is neither a product nor a compound item falls back to the product
            // block, and isStub is ignored for it.
            return new KitchenBlockProductModel(cooking); // временный элемент с одним статусом
        }

        /// <summary>
        /// The compound item is passed in separately because the component alone does not tell
        /// whether it is the main one.
        /// </summary>
        internal static IKitchenBlockOrderItemModel GetUIWrapper(this IKitchenOrderItemCompoundComponentModel component,
            IKitchenOrderItemCompoundModel compound, bool isStub)
        {
            if (component == null) throw new ArgumentNullException(nameof(component));
            if (compound == null) throw new ArgumentNullException(nameof(compound));

            // Interface operands make this a reference comparison, so only the exact
            // PrimaryComponent instance counts as main.
            var isMain = component == compound.PrimaryComponent;

            // The stub copy receives only the component's kitchen name, amount and main flag, not
            // the component model itself; the live block keeps the component.
            return isStub ?
                   new KitchenBlockCompoundComponentCopyModel(compound, component.Product.KitchenName,
                       component.Amount, isMain)
                : new KitchenBlockCompoundComponentModel(component, compound, isMain);
        }

        /// <summary>
        /// Accepts any order item, despite the parameter name, and always returns a new wrapper.
        /// </summary>
        internal static IKitchenOrderItemIndependentWithAdditionalInfoModel GetUIWrapperWithAdditionalInfo(
            this IKitchenOrderItemModel modifier)
        {
            if (modifier == null) throw new ArgumentNullException(nameof(modifier));

            return new KitchenOrderItemIndependentWithAdditionalInfoModel(modifier);
        }

        internal static IKitchenBlockOrderItemModel GetUIWrapper(this IKitchenOrderItemModifierModel modifier)
        {
            if (modifier == null) throw new ArgumentNullException(nameof(modifier));

            // IsSeparate alone decides between the independent and the dependent modifier block.
            return modifier.IsSeparate
                ? new KitchenBlockIndependentModifierModel(modifier)
                : new KitchenBlockDependentModifierModel(modifier);
        }

        /// <summary>
        /// The height and combo flag are passed through unchanged to the comment block.
        /// </summary>
        internal static IKitchenBlockItemModel GetUIWrapper(this IKitchenOrderItemProductCommentModel comment,
            double height, bool isForCombo)
        {
            if (comment == null) throw new ArgumentNullException(nameof(comment));

            return new KitchenBlockProductCommentModel(comment, height, isForCombo);
        }

        /// <summary>
        /// The course block comes from GetForCourse rather than being constructed here, unlike the
        /// other wrappers.
        /// </summary>
        internal static IKitchenBlockItemModel GetCourseUIWrapper(int course) =>
            KitchenBlockCourseItemModel.GetForCourse(course);

        internal static IKitchenBlockComboInfoItemModel GetComboInfoUIWrapper(IKitchenOrderCombo comboInfo) =>
            new KitchenBlockComboInfoItemModel(comboInfo);

        /// <summary>
        /// Each call returns a new adjacent-section marker block.
        /// </summary>
        internal static IKitchenBlockItemModel GetAdjacentUIWrapper() => new KitchenBlockAdjacentItemModel();

        #endregion

        #region Название, текст и время смены статуса

        /// <summary>
        /// Возвращает название блюда/модификатора.
        /// </summary>
        public static string GetKitchenName(this IKitchenOrderItemModel item)
        {
            // Only products, modifiers and compound items are supported; any other type falls
            // through to the exception below.
            if (item == null) throw new ArgumentNullException(nameof(item));

            // A product with a size uses the localized name-with-size format; for example, product
            // name and size name are combined through ProductNameWithSizeFormat, while an unsized
            // product shows its kitchen name alone.
            if (item is IKitchenOrderItemProductModel product) // блюдо
                return product.ProductSize == null
                    ? product.Product.KitchenName
                    : string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat,
                        product.Product.KitchenName, product.ProductSize.KitchenName);

            if (item is IKitchenOrderItemModifierModel modifier)
                return modifier.Product.KitchenName;

            // A compound item without a secondary component shows just its primary component's
            // product name. With a secondary component it shows the modifier schema name,
            // formatted with the size name when a size is set.
            if (item is IKitchenOrderItemCompoundModel compound) return compound.SecondaryComponent == null
                ? compound.PrimaryComponent.Product.KitchenName
                : compound.ProductSize == null
                    ? compound.ModifierSchemaName
                    : string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat,
                        compound.ModifierSchemaName, compound.ProductSize.KitchenName);

            // Callers such as CalculateItemText and the modifier group key, which names the owner,
            // rely on receiving one of the three kinds above.
            throw new ArgumentException("Could not get the kitchen name of the kitchen order item",
                nameof(item));
        }

        /// <summary>
        /// There is no null check here; a null item reaches GetKitchenName, which throws
        /// ArgumentNullException.
        /// </summary>
        internal static string CalculateItemText(this IKitchenOrderItemModel orderItem)
        {
            var name = GetKitchenName(orderItem);
            // Modifiers always get their AmountString appended after a space, even when the amount
            // is one.
            if (orderItem is IKitchenOrderItemModifierModel modifierItem) return name + " " + modifierItem.AmountString;

            var amount = orderItem.GetAmount();
            // Other items show the amount only when it differs from 1: an amount of 2 goes through
            // ProductDetailsNameAndAmountFormat with the name and 2, while an amount of 1 returns
            // the bare name.
            return amount != 1 ? string.Format(KitchenDisplayLocalResources.ProductDetailsNameAndAmountFormat, name, amount) : name;
        }

        internal static IReadOnlyCollection<Run> CalculateCompoundItemAllModifiersText(
            this IKitchenOrderItemCompoundModel orderItem)
        {
            // Starts from the compound's common text (comment and common modifiers) and appends
            // the primary component's modifiers after it.
            var flattenModifierItems = new List<Run>(orderItem.CalculateCompoundItemCommonModifiersText());
            // Only the primary component's modifiers are added here, and the compound's own status
            // is used for their separators.
            var compoundComponentModifiersText = orderItem.PrimaryComponent.CalculateCompoundComponentModifiersText(orderItem.Status);
            
            // Without component modifiers the common list is returned as built, which may be
            // empty.
            if (compoundComponentModifiersText.Count == 0) return flattenModifierItems;

            if (flattenModifierItems.Any())
            {
                // This joining separator is a plain Run with no kitchen status attached, unlike
                // the separators built through CreateRunWithStatus.
                flattenModifierItems.Add(new Run("; "));
            }
            
            flattenModifierItems.AddRange(compoundComponentModifiersText);
            return flattenModifierItems;
        }

        internal static IReadOnlyCollection<Run> CalculateCompoundItemCommonModifiersText(
            this IKitchenOrderItemCompoundModel orderItem)
        {
            // Counts the runs to produce: the common modifiers plus one for a comment. The same
            // count gives the list capacity below.
            var summaryLength = orderItem.CommonModifiers.Count() + (orderItem.Comment != null ? 1 : 0);
            // Returning early also keeps the capacity below from becoming -1, which the List
            // constructor would reject with ArgumentOutOfRangeException.
            if (summaryLength == 0) return Array.Empty<Run>();

            // Modifiers are shown in OrderRank order, each tagged with its own status; the
            // sequence stays lazy until AddRange.
            var itemTexts = orderItem.CommonModifiers.OrderBy(modifier => modifier.OrderRank)
                .Select(modifier => CreateRunWithStatus(CalculateItemText(modifier), modifier.Status));

            // The comment run is placed before all modifier runs.
            if (orderItem.Comment != null)
                itemTexts = itemTexts.StartWith(CreateRunWithStatus(orderItem.Comment.Comment, orderItem.Comment.Status));

            // n runs need n-1 separators, so the capacity is 2n-1; for example, three modifiers
            // plus a comment give 4 runs and room for 7.
            var flattenModifierItems = new List<Run>(summaryLength * 2 - 1);
            // A "; " separator run is inserted between neighbouring runs and carries the
            // compound's status, while the item runs keep their own statuses.
            flattenModifierItems.AddRange(itemTexts.SelectWithSeparator(
                a => a, (_1, _2) => CreateRunWithStatus("; ", orderItem.Status)));
            
            return flattenModifierItems;
        }

        internal static IReadOnlyCollection<Run> CalculateCompoundComponentModifiersText(
            this IKitchenOrderItemCompoundComponentModel compoundComponent,
            KitchenProductStatus status)
        {
            // A component has no comment, so only its modifiers are counted.
            var summaryLength = compoundComponent.Modifiers.Count();
            // An empty component returns a shared empty array and avoids the -1 capacity.
            if (summaryLength == 0) return Array.Empty<Run>();

            var itemTexts = compoundComponent.Modifiers.OrderBy(modifier => modifier.OrderRank)
                .Select(modifier => CreateRunWithStatus(CalculateItemText(modifier), modifier.Status));

            var flattenModifierItems = new List<Run>(summaryLength * 2 - 1);
            // Separators take the status passed in by the caller, which
            // CalculateCompoundItemAllModifiersText supplies as the compound's status.
            flattenModifierItems.AddRange(itemTexts.SelectWithSeparator(
                a => a, (_1, _2) => CreateRunWithStatus("; ", status)));
            
            return flattenModifierItems;
        }

        /// <summary>
        /// Метод расчета текста для модификаторов.
        /// </summary>
        internal static IReadOnlyCollection<Run> CalculateModifiersItems(
            this IKitchenOrderItemProductModel productModel)
        {
            // Same layout as the compound's common text: an optional comment first, then modifiers
            // by OrderRank, separated by "; ".
            var summaryLength = productModel.Modifiers.Count() + (productModel.Comment != null ? 1 : 0);
            // With no modifiers and no comment, there is nothing to join, and the capacity would
            // be negative.
            if (summaryLength == 0) return Array.Empty<Run>();

            var itemTexts = productModel.Modifiers.OrderBy(modifier => modifier.OrderRank)
                .Select(modifier => CreateRunWithStatus(CalculateItemText(modifier), modifier.Status));
            if (productModel.Comment != null)
                itemTexts = itemTexts.StartWith(CreateRunWithStatus(productModel.Comment.Comment,
                    productModel.Comment.Status));

            var flattenModifierItems = new List<Run>(summaryLength * 2 - 1);
            // Separators are tagged with the product's status rather than a modifier's.
            flattenModifierItems.AddRange(itemTexts.SelectWithSeparator(a => a,
                (_1, _2) => CreateRunWithStatus("; ", productModel.Status)));
            return flattenModifierItems;
        }

        /// <summary>
        /// Возвращает время последней смены статуса элемента блюда.
        /// </summary>
        internal static DateTime LastStatusChangeTime(this IKitchenOrderItemModel kitchenOrderItemModel)
        {
            if (kitchenOrderItemModel == null) throw new ArgumentNullException(nameof(kitchenOrderItemModel));

            // Collects the seven optional status timestamps, drops the unset ones and always adds
            // PrintTime, so Max never sees an empty sequence. For example, printed at 10:00 and
            // Processing1 begun at 10:05 with everything else unset, the result is 10:05.
            return new[]
                {
                    kitchenOrderItemModel.Processing1BeginTime,
                    kitchenOrderItemModel.Processing2BeginTime,
                    kitchenOrderItemModel.Processing3BeginTime,
                    kitchenOrderItemModel.Processing4BeginTime,
                    kitchenOrderItemModel.ProcessingCompletedTime,
                    kitchenOrderItemModel.ServeTime,
                    kitchenOrderItemModel.DeleteTime
                }.Where(statusChangeTime => statusChangeTime.HasValue)
                .Select(statusChangeTime => statusChangeTime.Value)
                .StartWith(kitchenOrderItemModel.PrintTime).Max();
        }

        /// <summary>
        /// The status is stored on the Run through the RunProperties attached property, so each
        /// text fragment carries the status it belongs to.
        /// </summary>
        internal static Run CreateRunWithStatus(this string orderItemRunText, KitchenProductStatus productStatus)
        {
            var run = new Run(orderItemRunText);
            RunProperties.SetKitchenProductStatus(run, productStatus);
            return run;
        }

        #endregion

        #region Разбиение на блоки сервисов

        /// <summary>
        /// Возвращает если в наборе items есть элементы с курсом отличным
        /// от курса по умолчанию
        /// </summary>
        internal static bool HasItemsWithNonDefaultCourses(this IEnumerable<IKitchenOrderItemModel> items) =>
            items.Any(item => item.Course != 1);

        /// <summary>
        /// The combo an item is served in (null outside combos), as the chunks tell combos apart.
        /// </summary>
        internal static Guid? GetComboId(this IKitchenOrderItemModel item) => item.ComboInfo?.Combo?.Id;

        /// <summary>
        /// Whether the modifier is the item's own (its Owner), so it goes right after the item; the
        /// chunks then split off a modifier whose section differs (GetModifiers).
        /// </summary>
        internal static bool AllowToChain(this IKitchenOrderItemModel item, IKitchenOrderItemModifierModel modifier) =>
            modifier.Owner == item;

        /// <summary>
        /// The course: a block starts a course header where the course changes, so a course's items
        /// are kept together ahead of the fast-code sort.
        /// </summary>
        internal static int GetCompareKey(this IKitchenOrderItemModel item) => item.Course;

        /// <summary>
        /// Возвращает если в наборе items есть переходящие элементы
        /// </summary>
        internal static bool HasAdjacentItems(this IEnumerable<IKitchenOrderItemModel> items) =>
            items.Any(item => item.IsFromAdjacentSection);

        /// <summary>
        /// Возвращает блоки сервисов для заданного набора заказов кухни и заданных размеров.
        /// </summary>
        /// <param name="orderItems">Заказы кухни.</param>
        /// <param name="maxHeight">Максимальная высота блока сервиса.</param>
        /// <param name="columnCapacity">Максимально возможная вместимость группы элементов.</param>
        /// <param name="showCombo">Нужно ли обрабатывать набор по комбо</param>
        /// <returns>
        /// Блоки сервисов для заданного набора заказов кухни и заданных размеров.
        /// </returns>
        internal static IEnumerable<IKitchenBlockItemModel> GetBlockItemsFor(this IKitchenOrderItemModel[] orderItems,
            double maxHeight, double columnCapacity, bool showCombo)
        {
            // orderItems must already be in display order, since chunks are taken from consecutive
            // positions.
            if (orderItems == null) throw new ArgumentNullException(nameof(orderItems));

            var allBlockItems = new List<IKitchenBlockItemModel>();

            // В случае, если в наборе orderItems есть элементы с не курсом по умолчанию,
            // header для курсов всегда будет отображаться
            var hasNonDefaultCourses = orderItems.HasItemsWithNonDefaultCourses();
            // Used below so that the previous-adjacent flag is only checked when the array
            // contains adjacent items at all.
            var hasAdjacentItems = orderItems.HasAdjacentItems();

            // i is the index of the first order item not yet covered by a chunk.
            var i = 0;
            while (i < orderItems.Length)
            {
                // The previous course passed is fixed rather than taken from the last chunk. With
                // non-default courses present it is -1, so every chunk whose course is not -1
                // starts a course header. When all courses are 1, passing 1 suppresses headers
                // except for adjacent starts of products. previousCombo is always null, so any
                // item that has a combo id starts a combo block.
                var chunk = orderItems.GetChunk(
                        i,
                        hasNonDefaultCourses ? -1 : 1,
                        null,
                        hasAdjacentItems && i > 0 && orderItems[i - 1].IsFromAdjacentSection)
                    .GetBlockItemsFor(maxHeight, columnCapacity, showCombo)
                    .ToList();

                // Each modifier block in the chunk stands for one order item consumed from the
                // array.
                var chunkModifierCount = chunk.Count(blockItem =>
                    blockItem is IKitchenBlockDependentModifierModel || blockItem is IKitchenBlockIndependentModifierModel);

                // Course headers and adjacent markers are skipped because they do not come from
                // array items. First throws InvalidOperationException if a chunk yields only such
                // blocks.
                var primaryBlockItem = chunk.First(blockItem =>
                        !(blockItem is IKitchenBlockCourseItemModel) && !(blockItem is IKitchenBlockAdjacentItemModel));
                // A product, compound, component or combo-info block as the first real block
                // accounts for one array item; any other block type counts as zero.
                var count = (primaryBlockItem is IKitchenBlockProductModel ||
                             primaryBlockItem is IKitchenBlockCompoundModel ||
                             primaryBlockItem is IKitchenBlockCompoundComponentModel ||
                             primaryBlockItem is IKitchenBlockComboInfoItemModel)
                    ? 1
                    : 0;

                // The step must be at least 1, or i would stay put. For example, a product
                // followed by two of its modifiers yields one product block and two modifier
                // blocks, so i advances by 3.
                i += count + chunkModifierCount;

                // Chunk outputs are concatenated in order, course and adjacent blocks included.
                allBlockItems.AddRange(chunk);
            }

            return allBlockItems;
        }

        internal static string GetGroupKey(this IKitchenOrderItemModel orderItem)
        {
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));

            // Формирование строки группы:
            // 1. Тип блюда + ID
            // 2. Фиксированное количество или нет.
            //    Если фиксированное, то у каждого блюда своя группа.
            // 3. Для модификаторов указывается название объекта владельца.
            // 4. Для составных блюд указывается ID рецептуры и размера.
            //    Для блюд с размером указывается ID размера.
            // 5. Перечисление модификаторов блюда (для составных блюд - и c КП и КОП).
            //    Обратите внимание, что в этой части формирование завязано
            //    на информацию из donor-заказов кухни от сервиса
            //    и дополнительные свойства для них быть не должны.
            var keyStringBuilder = new StringBuilder();
            // Items of any other type skip the type-specific part and get only the common tail
            // below.
            switch (orderItem)
            {
                case IKitchenOrderItemProductModel kitchenOrderItemProductModel:
                    GetKitchenOrderItemProductModelGroupKey(kitchenOrderItemProductModel, keyStringBuilder);
                    break;
                case IKitchenOrderItemModifierModel kitchenOrderItemModifierModel:
                    GetKitchenOrderItemModifierModelGroupKey(kitchenOrderItemModifierModel, keyStringBuilder);
                    break;
                case IKitchenOrderItemCompoundModel kitchenOrderItemCompoundModel:
                    GetKitchenOrderItemCompoundModelGroupKey(kitchenOrderItemCompoundModel, keyStringBuilder);
                    break;
            }

            // A null size id appends nothing, so unsized items simply lack this part.
            keyStringBuilder.Append(orderItem.ProductSize?.Id);

            // Only cooking models contribute a comment text; for others the null appends nothing.
            keyStringBuilder.Append((orderItem as IKitchenOrderItemCookingModel)?.Comment?.Comment);

            // Adding the cooking status keeps items in different cooking states in separate
            // groups.
            keyStringBuilder.Append(orderItem.Status.CookingStatus);

            return keyStringBuilder.ToString();
        }

        private static void GetKitchenOrderItemProductModelGroupKey(
            IKitchenOrderItemProductModel kitchenOrderItemProductModel, StringBuilder keyStringBuilder)
        {
            if (kitchenOrderItemProductModel == null) throw new ArgumentNullException(nameof(kitchenOrderItemProductModel));
            if (keyStringBuilder == null) throw new ArgumentNullException(nameof(keyStringBuilder));
            
            // The parts are appended without separators, so the key is the plain concatenation of
            // product id, optional Guid and the modifier list.
            keyStringBuilder.Append(kitchenOrderItemProductModel.Product.Id);
            // An amount below the measuring-unit container amount appends a fresh Guid, making the
            // key unique; for example, amount 0.5 against a container amount of 1 never groups
            // with anything.
            if (kitchenOrderItemProductModel.Amount <
                kitchenOrderItemProductModel.Product.BaseProduct.MeasuringUnitContainer.Amount)
                keyStringBuilder.Append(Guid.NewGuid());
            GetModifiersGroupKey(kitchenOrderItemProductModel, keyStringBuilder);
        }

        private static void GetKitchenOrderItemModifierModelGroupKey(
            IKitchenOrderItemModifierModel kitchenOrderItemModifierModel, StringBuilder keyStringBuilder)
        {
            if (kitchenOrderItemModifierModel == null) throw new ArgumentNullException(nameof(kitchenOrderItemModifierModel));
            if (keyStringBuilder == null) throw new ArgumentNullException(nameof(keyStringBuilder));
            
            keyStringBuilder.Append(kitchenOrderItemModifierModel.Product.Id);
            // The threshold is checked against the amount of the modifier's KitchenOrderItem, not
            // the modifier's own Amount.
            if (kitchenOrderItemModifierModel.KitchenOrderItem.GetAmount() <
                kitchenOrderItemModifierModel.Product.BaseProduct.MeasuringUnitContainer.Amount)
                keyStringBuilder.Append(Guid.NewGuid());
            // Including the owner's kitchen name keeps equal modifiers of differently named owners
            // apart; an owner of an unsupported type makes GetKitchenName throw.
            keyStringBuilder.Append(GetKitchenName(kitchenOrderItemModifierModel.Owner));
            keyStringBuilder.Append(kitchenOrderItemModifierModel.Amount);
        }

        private static void GetKitchenOrderItemCompoundModelGroupKey(
            IKitchenOrderItemCompoundModel kitchenOrderItemCompoundModel, StringBuilder keyStringBuilder)
        {
            if (kitchenOrderItemCompoundModel == null) throw new ArgumentNullException(nameof(kitchenOrderItemCompoundModel));
            if (keyStringBuilder == null) throw new ArgumentNullException(nameof(keyStringBuilder));
            
            // Either component below its container amount makes the key unique. With no secondary
            // component the lifted comparison against null is false, so only the primary decides.
            if (kitchenOrderItemCompoundModel.PrimaryComponent.Amount <
                kitchenOrderItemCompoundModel.PrimaryComponent.Product.BaseProduct.MeasuringUnitContainer.Amount ||
                kitchenOrderItemCompoundModel.SecondaryComponent?.Amount <
                kitchenOrderItemCompoundModel.SecondaryComponent?.Product.BaseProduct.MeasuringUnitContainer
                    .Amount)
                keyStringBuilder.Append(Guid.NewGuid());

            // Mirrors the naming choice of GetKitchenName but with identifiers: primary product
            // id, schema name (empty when null), or schema name and size id joined by a comma.
            keyStringBuilder.Append(kitchenOrderItemCompoundModel.SecondaryComponent == null
                ? kitchenOrderItemCompoundModel.PrimaryComponent.Product.Id.ToString()
                : kitchenOrderItemCompoundModel.ProductSize == null
                    ? kitchenOrderItemCompoundModel.ModifierSchemaName ?? ""
                    : string.Format("{0},{1}", kitchenOrderItemCompoundModel.ModifierSchemaName,
                        kitchenOrderItemCompoundModel.ProductSize.Id));
            GetModifiersGroupKey(kitchenOrderItemCompoundModel, keyStringBuilder);
        }

        private static void GetModifiersGroupKey(this IKitchenOrderItemModel orderItem, StringBuilder keyStringBuilder)
        {
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));
            if (keyStringBuilder == null) throw new ArgumentNullException(nameof(keyStringBuilder));

            // Only products and compound items have modifiers in the key; for any other item,
            // nothing is appended.
            IEnumerable<IKitchenOrderItemModifierModel> modifiers;
            switch (orderItem)
            {
                case IKitchenOrderItemProductModel productModel:
                    modifiers = productModel.Modifiers;
                    break;
                case IKitchenOrderItemCompoundModel compoundOrderItem:
                    // For compound items, the compound's own modifiers and those of both
                    // components go into one list, so a modifier counts the same wherever it is
                    // attached.
                    modifiers = Enumerable.Concat(
                        Enumerable.Concat(compoundOrderItem.Modifiers,
                            compoundOrderItem.PrimaryComponent.Modifiers),
                        compoundOrderItem.SecondaryComponent?.Modifiers ?? Enumerable.Empty<IKitchenOrderItemModifierModel>());
                    break;
                default:
                    return;
            }

            // Sorting by kitchen name, id, amount and size id makes the key independent of the
            // order in which modifiers were added.
            var modifiersKeys = modifiers.OrderBy(m => m.Product.KitchenName).ThenBy(m => m.Product.Id).ThenBy(m => m.Amount).ThenBy(m => m.ProductSize?.Id)
                .Select(t => new
                {
                    ProductId = t.Product.Id,
                    t.Amount,
                    ProductSizeId = t.ProductSize // для модификатора с размером
                        ?.Id
                });

            // Each anonymous object renders through its generated ToString with its property names
            // and values, and the entries are joined by commas.
            keyStringBuilder.Append(string.Join(",", modifiersKeys));
        }

        /// <summary>
        /// Возвращает очередной блок-чанк для IKitchenOrderItem с индексом
        /// <paramref name="startIndex" />
        /// </summary>
        /// <param name="orderedItems">Все IKitchenOrderItem заказа кухни</param>
        /// <param name="startIndex">
        /// Очередной начальный индекс для блока из
        /// <paramref name="orderedItems" /> .
        /// Начало нумерации с 0.
        /// </param>
        /// <param name="previousCourse">
        /// IKitchenOrderItem.Course предыдущего обработанного блока-чанка.
        /// </param>
        /// <param name="previousCombo">
        /// IKitchenOrderCombo предыдущего обработанного блока-чанка.
        /// </param>
        /// <param name="isPreviousAdjacent">
        /// Является предыдущий элемент переходящим с соседней секции или нет
        /// </param>
        /// <returns>
        /// Возвращает очередной блок-чанк для IKitchenOrderItem с индексом
        /// <paramref name="startIndex" />
        /// </returns>
        internal static Chunk GetChunk(this IList<IKitchenOrderItemModel> orderedItems, int startIndex,
            int previousCourse, IKitchenOrderCombo previousCombo, bool isPreviousAdjacent)
        {
            // Three starting cases are handled: a product, a compound item, or a modifier whose
            // owner appears earlier or in another section.
            var startItemModel = orderedItems[startIndex];
            // A product chunk takes the product plus the modifiers directly following it.
            if (startItemModel is IKitchenOrderItemProductModel productModel)
            {
                // An adjacent product is marked as adjacent only when the previous item was not,
                // so a run of adjacent items gets a single marker at its start.
                var isNextAdjacent = productModel.IsFromAdjacentSection && !isPreviousAdjacent;
                return new Chunk(
                    cooking: productModel,
                    modifiers: GetModifiers(orderedItems, startIndex, productModel),
                    startsWithStubCooking:
                    false, // для продуктов номер курса будет напечатан около его названия
                    startsWithCourse: isNextAdjacent || productModel.Course != previousCourse,
                    startsWithCombo: productModel.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                    isAdjacent: isNextAdjacent
                );
            }

            // A compound chunk also records where the primary and secondary components' modifiers
            // begin within its modifier list.
            if (startItemModel is IKitchenOrderItemCompoundModel compoundModel)
            {
                // Materialized because the index helpers need a list and count it several times.
                var modifiers = GetModifiers(orderedItems, startIndex, compoundModel).ToList();
                // With no modifiers, the primary component index is 0 without calling the helper.
                var primaryComponentIndex =
                    modifiers.Count != 0 ? GetPrimaryComponentIndex(modifiers, compoundModel.PrimaryComponent) : 0;
                return new Chunk(
                    cooking: compoundModel,
                    modifiers: modifiers,
                    startsWithStubCooking:
                    false, // для комбо-блюд номер курса будет напечатан около его названия
                    startsWithCourse: compoundModel.Course != previousCourse,
                    startsWithCombo: compoundModel.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                    primaryComponentIndex: primaryComponentIndex,
                    secondaryComponentIndex:
                    compoundModel.SecondaryComponent == null
                        ? null
                        : GetSecondaryComponentIndex(modifiers, compoundModel.PrimaryComponent),
                    isAdjacent: compoundModel.IsFromAdjacentSection && !isPreviousAdjacent
                );
            }

            // Anything that is neither a product nor a compound item is treated as a modifier;
            // another type throws InvalidCastException.
            var modifierModel = (IKitchenOrderItemModifierModel)startItemModel;
            if (modifierModel.Owner is IKitchenOrderItemProductModel productOwnerModel)
            {
                // If the owner or the modifier comes from an adjacent section, the modifier forms
                // its own chunk, standing in the cooking position with no modifiers.
                if (productOwnerModel.IsFromAdjacentSection || modifierModel.IsFromAdjacentSection)
                {
                    var isNextAdjacent = modifierModel.IsFromAdjacentSection && !isPreviousAdjacent;
                    return new Chunk(
                        cooking: modifierModel,
                        modifiers: Enumerable.Empty<IKitchenOrderItemModifierModel>(),
                        startsWithStubCooking:
                        false, // для продуктов номер курса будет напечатан около его названия
                        startsWithCourse: modifierModel.Owner.Course != previousCourse,
                        startsWithCombo: modifierModel.Owner.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                        isAdjacent: isNextAdjacent
                    );
                }

                // Otherwise the owner product is repeated as a stub. GetModifiers skips nothing
                // here, because the item at startIndex is the modifier and not the owner, so the
                // run starts with this modifier. Since adjacent modifiers returned above,
                // startsWithStubCooking is always true in this branch.
                return new Chunk(
                    cooking: productOwnerModel,
                    modifiers: GetModifiers(orderedItems, startIndex, modifierModel.Owner),
                    startsWithStubCooking: !modifierModel.IsFromAdjacentSection,
                    startsWithCourse: modifierModel.Owner.Course != previousCourse,
                    startsWithCombo: modifierModel.Owner.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                    isAdjacent: productOwnerModel.IsFromAdjacentSection && !isPreviousAdjacent
                );
            }

            // модификатор составного блюда
            var compoundOwnerModel = (IKitchenOrderItemCompoundModel)modifierModel.Owner;
            // As with products, the run of the owner's modifiers starts with the modifier at
            // startIndex itself.
            var compoundModifiers = GetModifiers(orderedItems, startIndex, compoundOwnerModel).ToList();
            // That first modifier matches its owner, so the list is empty only when the compound's
            // and the modifier's adjacency flags differ; the modifier then forms its own chunk.
            if (!compoundModifiers.Any())
                return new Chunk(
                    cooking: modifierModel,
                    modifiers: Enumerable.Empty<IKitchenOrderItemModifierModel>(),
                    startsWithStubCooking: startItemModel.IsFromAdjacentSection == false,
                    startsWithCourse: modifierModel.Owner.Course != previousCourse,
                    startsWithCombo:
                    modifierModel.Owner.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                    isAdjacent: modifierModel.IsFromAdjacentSection && !isPreviousAdjacent
                );
            // The compound owner is repeated as a stub heading the run of its modifiers that
            // starts here.
            return new Chunk(
                cooking: compoundOwnerModel,
                modifiers: compoundModifiers,
                startsWithStubCooking: startItemModel.IsFromAdjacentSection == false,
                startsWithCourse: compoundOwnerModel.Course != previousCourse,
                startsWithCombo: compoundOwnerModel.ComboInfo?.Combo?.Id != previousCombo?.Combo?.Id,
                primaryComponentIndex: GetPrimaryComponentIndex(compoundModifiers, compoundOwnerModel.PrimaryComponent),
                secondaryComponentIndex:
                compoundOwnerModel.SecondaryComponent == null
                    ? null
                    : GetSecondaryComponentIndex(compoundModifiers, compoundOwnerModel.PrimaryComponent),
                isAdjacent: compoundOwnerModel.IsFromAdjacentSection &&
                            compoundModifiers.All(compoundModifier => compoundModifier.IsFromAdjacentSection) &&
                            !isPreviousAdjacent
            );
        }

        /// <summary>
        /// The cooking item itself is skipped when it sits at startIndex. The method then takes
        /// consecutive modifiers owned by that item with the same adjacency flag, and stops at the
        /// first item that does not match. Owned modifiers placed after another item are left for a
        /// later chunk.
        /// </summary>
        private static IEnumerable<IKitchenOrderItemModifierModel> GetModifiers(
            IList<IKitchenOrderItemModel> orderedItems, int startIndex,
            IKitchenOrderItemCookingModel cookingItem) =>
            orderedItems
                .Skip(startIndex + (orderedItems[startIndex] == cookingItem ? 1 : 0))
                .TakeWhile(
                    item =>
                        item is IKitchenOrderItemModifierModel kitchenOrderItemModifierModel &&
                        kitchenOrderItemModifierModel.Owner == cookingItem &&
                        cookingItem.IsFromAdjacentSection == kitchenOrderItemModifierModel.IsFromAdjacentSection
                )
                .Cast<IKitchenOrderItemModifierModel>();

        /// <summary>
        /// Возвращает индекс составляющей комбо-блюда, которое является главным для данного модификатора.
        /// </summary>
        private static int? GetPrimaryComponentIndex(
            IList<IKitchenOrderItemModifierModel> modifiers,
            IKitchenOrderItemCompoundComponentModel primaryComponentModel)
        {
            if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
            if (primaryComponentModel == null) throw new ArgumentNullException(nameof(primaryComponentModel));

            // Modifiers without an owner component belong to the compound as a whole. When there
            // are some, the primary component's modifiers start right after them; for example, 2
            // common and 3 primary modifiers give index 2.
            if (modifiers.Any(m => m.OwnerComponent == null))
                return modifiers.Count(m => m.OwnerComponent == null);
            
            // Here every modifier has an OwnerComponent, so dereferencing Id is safe from the
            // check above; the primary component's modifiers then start at 0.
            if (modifiers.Any(m => m.OwnerComponent.Id == primaryComponentModel.Id))
                return 0;

            return !modifiers.Any(m => m.OwnerComponent.Id == primaryComponentModel.Id) ? 0 : null;
        }

        /// <summary>
        /// Возвращает индекс составляющей комбо-блюда, которое НЕ является главным для данного модификатора.
        /// </summary>
        private static int GetSecondaryComponentIndex(ICollection<IKitchenOrderItemModifierModel> modifiers,
            IKitchenOrderItemCompoundComponentModel primaryComponentModel)
        {
            if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
            if (primaryComponentModel == null) throw new ArgumentNullException(nameof(primaryComponentModel));

            // The secondary component's modifiers follow the common ones and the primary's; for
            // example, 2 common and 3 primary modifiers give index 5. The primary is matched by
            // reference here.
            return modifiers.Count(m => m.OwnerComponent == null) +
                   modifiers.Count(m => m.OwnerComponent == primaryComponentModel);
        }

        #endregion
    }
}
