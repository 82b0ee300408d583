using System;
using System.Globalization;
using System.Text;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Helpers
{
    /// <summary>Строитель "линейной строки списка товаров" (ProductListStringView).</summary>
    public abstract class ProductListStringViewBuilder
    {
        /// <summary>
        /// Records the last item added. Both CanAdd and the separators of the nested builders
        /// decide from this value alone, so each public Add method must set it after appending.
        /// </summary>
        private enum ItemType
        {
            None,
            Product,
            Modifier,
            TimePayService,
            TimePayServiceEntry
        }

        /// <summary>
        /// Used between a name, its size, the sign and the amount so that one entry never wraps in
        /// the middle. The linear builder also puts it inside names.
        /// </summary>
        private const char NoBreakSpace = '\u00A0';
        private const char Multiply = '×';
        private const char Plus = '+';
        private ItemType lastAddedItemType;
        private readonly StringBuilder sb = new StringBuilder();
        private readonly CultureInfo culture;
        private readonly string timeIntervalFormatString;

        /// <summary>Создать строителя линейной строки списка товаров.</summary>
        /// <returns>Строитель линейной строки списка товаров.</returns>
        public static ProductListStringViewBuilder CreateLinear()
        {
            return new ProductListLinearStringViewBuilder();
        }

        /// <summary>Создать строителя "иерархической" строки списка товаров.</summary>
        /// <returns>Строитель иерархической строки списка товаров.</returns>
        public static ProductListStringViewBuilder CreateHierarchical()
        {
            return new ProductListHierarchicalStringViewBuilder();
        }

        /// <summary> Предварительная подготовка имени представления: <br />
        /// - Для линейного представления: использование неразрывных пробелов<br />
        /// - Для иерархического представления: сохранить имя без изменений</summary>
        /// <param name="name">Имя, которое нужно подготовить для составной строки</param>
        /// <returns>Подготовленное имя</returns>
        protected abstract string PrepareName(string name);

        /// <summary>Сгенерировать часть строки перед родительским представлением:
        /// - Для линейного представления: подготовить разделитель списка до родительского представления <br />
        /// - Для иерархического представления: подготовить разделитель строк до родительского представления</summary>
        /// <returns>Строка, добавляемая перед родительским представлением</returns>
        protected abstract string BeforeParentItem();

        /// <summary>Сгенерировать часть строки перед дочерним представлением:
        /// - Для линейного представления: в скобках подготовить разделитель списка перед дочерним представлением<br />
        /// - Для иерархического представления: подготовить разделитель строк и отступ перед дочерним представлением</summary>
        /// <returns>Строка, добавляемая перед дочерним представлением</returns>
        protected abstract string BeforeChildItem();

        /// <summary>Предоставить часть конечной строки после всего представления:
        /// - Для линейного представления: необходимость только закрывающей скобки <br />
        /// - Для иерархического представления: нет необходимости в принципе</summary>
        /// <returns>Строка, добавляемая после всего представления</returns>
        protected abstract string End();

        /// <summary>
        /// Private so that only the nested builders can derive. The culture and the format string
        /// are read once here, so a builder keeps the culture that was current when it was created.
        /// </summary>
        private ProductListStringViewBuilder()
        {
            culture = CultureInfo.CurrentUICulture;
            timeIntervalFormatString = CommonUILocalResources.TimeIntervalFormatString;
        }

        /// <summary>Добавить продукт</summary>
        /// <param name="name">Имя продукта</param>
        /// <param name="productSize">Размер продукта</param>
        /// <param name="amount">Количество</param>
        /// <returns>Текущий строитель для дальнейших добавлений</returns>
        public ProductListStringViewBuilder AddProduct(string name, IProductSize productSize, decimal amount)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // The separator depends on what was added before, so it has to be appended before
            // lastAddedItemType is changed.
            BeginParentItem();
            AppendName(name);
            AppendSizeIfRequired(productSize);
            // Products never pass amountIndependentOfParentAmount, so the amount is shown only
            // when it differs from one, as "× 2".
            AppendAmountIfRequired(amount);
            lastAddedItemType = ItemType.Product;
            return this;
        }

        /// <summary>Добавить модификатор добавляемого/назначаемого на блюдо</summary>
        /// <param name="name">Имя модификатора группы модификаторов</param>
        /// <param name="amount">Количество</param>
        /// <param name="amountIndependentOfParentAmount">Количество от количества подготовки блюда</param>
        /// <param name="defaultAmount">Количество по умолчанию</param>
        /// <param name="hideIfDefaultAmount">Скрывать, если равно количеству по умолчанию</param>
        /// <param name="isPaid">Является ли модификатор платным</param>
        /// <returns>Текущий строитель для дальнейших добавлений</returns>
        public ProductListStringViewBuilder AddModifier(string name, decimal amount, bool amountIndependentOfParentAmount, int defaultAmount, bool hideIfDefaultAmount, bool isPaid = false)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            // A modifier is allowed only right after a product or another modifier. Anything else
            // throws and leaves the text unchanged.
            if (!CanAdd(ItemType.Modifier))
                throw new InvalidOperationException(GetErrorDescription(ItemType.Modifier));

            BeginChildItem();
            AppendName(name);
            AppendModierAmountIfRequired(amount, amountIndependentOfParentAmount, defaultAmount, hideIfDefaultAmount, isPaid);
            lastAddedItemType = ItemType.Modifier;
            return this;
        }

        /// <summary>
        /// Adds a modifier of an order that keeps no default amount (past and preliminary orders):
        /// its amount is shown as a product's is, "+ 2" when independent of the parent amount.
        /// </summary>
        public ProductListStringViewBuilder AddModifier(string name, decimal amount, bool amountIndependentOfParentAmount = false)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (!CanAdd(ItemType.Modifier))
                throw new InvalidOperationException(GetErrorDescription(ItemType.Modifier));

            BeginChildItem();
            AppendName(name);
            AppendAmountIfRequired(amount, amountIndependentOfParentAmount);
            lastAddedItemType = ItemType.Modifier;
            return this;
        }

        /// <summary>Добавить метку "Оплата за время"</summary>
        /// <param name="name">Имя</param>
        /// <returns>Текущий строитель для дальнейших добавлений</returns>
        public ProductListStringViewBuilder AddTimePayService(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            BeginParentItem();
            AppendName(name);
            lastAddedItemType = ItemType.TimePayService;
            return this;
        }

        /// <summary>Добавить запись "Оплата за время"</summary>
        /// <param name="name">Имя запись</param>
        /// <param name="elapsedTime">Количество</param>
        /// <returns>Текущий строитель для дальнейших добавлений</returns>
        public ProductListStringViewBuilder AddTimePayServiceEntry(string name, TimeSpan elapsedTime)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // An entry is allowed only right after a time pay service or another entry.
            if (!CanAdd(ItemType.TimePayServiceEntry))
            {
                throw new InvalidOperationException(GetErrorDescription(ItemType.TimePayServiceEntry));
            }

            BeginChildItem();
            AppendName(name);
            AppendDuration(elapsedTime);
            lastAddedItemType = ItemType.TimePayServiceEntry;
            return this;
        }

        /// <summary>Получить результирующую строку</summary>
        /// <returns>Результирующая строка</returns>
        public string GetResult()
        {
            // End() is added on every call and is not stored in sb. The linear result therefore
            // closes an open bracket without changing the builder, and more items can still be
            // added afterwards.
            return sb?.ToString() + End();
        }

        /// <summary>Проверить, что добавление указанного типа элемента возможно</summary>
        private bool CanAdd(ItemType itemType)
        {
            // Product and TimePayService can always be added, and this method returns true for
            // them.
            if (itemType == ItemType.Modifier && lastAddedItemType != ItemType.Product && lastAddedItemType != ItemType.Modifier)
            {
                return false;
            }
            if (itemType == ItemType.TimePayServiceEntry && lastAddedItemType != ItemType.TimePayService && lastAddedItemType != ItemType.TimePayServiceEntry)
            {
                return false;
            }
            return true;
        }

        /// <summary>Получить строку ошибки для указанного типа ошибочного элемента</summary>
        private string GetErrorDescription(ItemType itemType)
        {
            string what = itemType == ItemType.Modifier ? "Modifier" : "Time pay service entry";
            string afterWhat;
            switch (lastAddedItemType)
            {
                case ItemType.None:
                    afterWhat = "at start of product list";
                    break;
                case ItemType.TimePayService:
                    afterWhat = "after time pay service";
                    break;
                case ItemType.TimePayServiceEntry:
                    afterWhat = "after time pay service entry";
                    break;
                case ItemType.Product:
                    afterWhat = "after product";
                    break;
                // Only Modifier reaches this branch, because Product and the other types are
                // listed above.
                default:
                    afterWhat = "after modifier";
                    break;
            }
            return $"{what} not allowed {afterWhat}";
        }

        /// <summary>Начать добавление родительского представления</summary>
        private void BeginParentItem()
        {
            sb.Append(BeforeParentItem());
        }

        /// <summary>Начать добавление дочернего представления</summary>
        private void BeginChildItem()
        {
            sb.Append(BeforeChildItem());
        }

        /// <summary>Добавить имя</summary>
        private void AppendName(string name)
        {
            sb.Append(PrepareName(name));
        }

        /// <summary>Добавить размер</summary>
        private void AppendSizeIfRequired(IProductSize productSize)
        {
            if (productSize != null)
            {
                sb.Append(NoBreakSpace).Append(PrepareName(productSize.Name));
            }
        }

        /// <summary>Добавить умножение</summary>
        private void AppendMultiply()
        {
            sb.Append(NoBreakSpace).Append(Multiply).Append(NoBreakSpace);
        }

        /// <summary>Добавить сложение</summary>
        private void AppendPlus()
        {
            sb.Append(NoBreakSpace).Append(Plus).Append(NoBreakSpace);
        }

        /// <summary>Добавить количество модификатора</summary>
        private void AppendModierAmountIfRequired(decimal amount, bool amountIndependentOfParentAmount, int defaultAmount, bool hideIfDefaultAmount, bool isPaid = false)
        {
            sb.Append(NoBreakSpace).Append(ModifiersHelper.CalculateModifierAmountString(amount, defaultAmount, hideIfDefaultAmount, isPaid, amountIndependentOfParentAmount));
        }
        
        private const decimal DefaultAmount = decimal.One;

        /// <summary>Добавить количество продукта</summary>
        private void AppendAmountIfRequired(decimal amount, bool amountIndependentOfParentAmount = false)
        {
            // An independent amount is always shown with a plus sign, even when it equals one. For
            // example 2 gives "+ 2".
            if (amountIndependentOfParentAmount)
            {
                AppendPlus();
                // "0.###" keeps at most three decimals and drops trailing zeros. For example
                // 1.5000 gives "1.5" and 0.12345 gives "0.123".
                sb.Append(amount.ToString("0.###", culture));
                return;
            }
            if (amount != DefaultAmount)
            {
                AppendMultiply();
                sb.Append(amount.ToString("0.###", culture));
            }
        }

        /// <summary>Добавить длительность</summary>
        private void AppendDuration(TimeSpan duration)
        {
            AppendMultiply();
            // Hours are the total rounded down, so they can go past 24. For example 26 h 5 min is
            // passed as 26 and 5.
            sb.AppendFormat(timeIntervalFormatString, (int)duration.TotalHours, duration.Minutes);
        }

        private sealed class ProductListLinearStringViewBuilder : ProductListStringViewBuilder
        {
            // Разделитель для линейного представления
            private readonly string listSeparator;

            internal ProductListLinearStringViewBuilder()
            {
                // The separator comes from the culture, for example ", " for en-US or "; " for
                // some other cultures.
                listSeparator = culture.TextInfo.ListSeparator + " ";
            }

            /// <summary> Предварительная подготовка имени представления: <br />
            /// - Для линейного представления: использование неразрывных пробелов<br /></summary>
            /// <param name="name">Имя, которое нужно подготовить для составной строки</param>
            /// <returns>Подготовленное имя</returns>
            protected override string PrepareName(string name)
            {
                // Normal spaces become no-break spaces so that a name stays on one line when
                // wrapped. Only ' ' is replaced.
                return name.Replace(' ', NoBreakSpace);
            }

            /// <summary>Сгенерировать часть строки перед родительским представлением:
            /// - Для линейного представления: подготовить разделитель списка до родительского представления <br /></summary>
            /// <returns>Строка, добавляемая перед родительским представлением</returns>
            protected override string BeforeParentItem()
            {
                // A child list is still open here and is closed before the next parent. Example:
                // "Soup (Salt), Tea".
                if (lastAddedItemType == ItemType.Modifier || lastAddedItemType == ItemType.TimePayServiceEntry)
                {
                    return ")" + listSeparator;
                }

                if (lastAddedItemType == ItemType.Product || lastAddedItemType == ItemType.TimePayService)
                {
                    return listSeparator;
                }

                return string.Empty;
            }

            /// <summary>Сгенерировать часть строки перед дочерним представлением:
            /// - Для линейного представления: в скобках подготовить разделитель списка перед дочерним представлением<br /></summary>
            /// <returns>Строка, добавляемая перед дочерним представлением</returns>
            protected override string BeforeChildItem()
            {
                if (lastAddedItemType == ItemType.Product || lastAddedItemType == ItemType.TimePayService)
                {
                    // Opens the bracket after the parent, as "Soup (Salt".
                    return NoBreakSpace + "(";
                }

                if (lastAddedItemType == ItemType.Modifier || lastAddedItemType == ItemType.TimePayServiceEntry)
                {
                    return listSeparator;
                }

                return string.Empty;
            }

            /// <summary>Предоставить часть конечной строки после всего представления:
            /// - Для линейного представления: необходимость только закрывающей скобки</summary>
            /// <returns>Строка, добавляемая после всего представления</returns>
            protected override string End()
            {
                if (lastAddedItemType == ItemType.Modifier || lastAddedItemType == ItemType.TimePayServiceEntry)
                {
                    return ")";
                }

                return string.Empty;
            }
        }

        private sealed class ProductListHierarchicalStringViewBuilder : ProductListStringViewBuilder
        {
            /// <summary>
            /// Six spaces put each child on its own indented line under its parent.
            /// </summary>
            private const string Indent = "      ";

            /// <summary> Предварительная подготовка имени представления: <br />
            /// - Для иерархического представления: сохранить имя без изменений</summary>
            /// <param name="name">Имя, которое нужно подготовить для составной строки</param>
            /// <returns>Подготовленное имя</returns>
            protected override string PrepareName(string name)
            {
                return name;
            }

            /// <summary>Сгенерировать часть строки перед родительским представлением:
            /// - Для иерархического представления: подготовить разделитель строк до родительского представления</summary>
            /// <returns>Строка, добавляемая перед родительским представлением</returns>
            protected override string BeforeParentItem()
            {
                // No line break is added before the first item, so the text never starts with an
                // empty line.
                return lastAddedItemType == ItemType.None ? string.Empty : Environment.NewLine;
            }

            /// <summary>Сгенерировать часть строки перед дочерним представлением:
            /// - Для иерархического представления:  подготовить разделитель строк и отступ перед дочерним представлением</summary>
            /// <returns>Строка, добавляемая перед дочерним представлением</returns>
            protected override string BeforeChildItem()
            {
                return Environment.NewLine + Indent;
            }

            /// <summary> Предоставить часть конечной строки после всего представления:
            /// - Для иерархического представления: нет необходимости в принципе</summary>
            /// <returns>Строка, добавляемая после всего представления</returns>
            protected override string End()
            {
                return string.Empty;
            }
        }
    }
}
