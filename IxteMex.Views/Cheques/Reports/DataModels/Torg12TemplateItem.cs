namespace IxteMex.Views.Cheques.Reports.DataModels {
    /// <summary>
    /// Информация о товаре.
    /// </summary>
    public sealed class Torg12TemplateItem {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public Torg12TemplateItem(int number, string name, string code, string unitName, string unitCode,
            string containerType, decimal amountInTare, decimal amount, decimal brutto, decimal netto,
            decimal price, decimal sumWithoutNds, decimal nds, decimal ndsSum, decimal sum) {
            // The values are stored as passed, with no recalculation, so Sum, SumWithoutNds and
            // NdsSum must already agree when the object is built. For example, a sum without VAT
            // of 100.00 at a 20 % rate gives a VAT sum of 20.00 and a total of 120.00.
            Number = number;
            Name = name;
            Code = code;
            UnitName = unitName;
            UnitCode = unitCode;
            ContainerType = containerType;
            // AmountInTare and Amount are separate inputs, and the product of places and amount
            // per place is not checked here.
            AmountInTare = amountInTare;
            Amount = amount;
            Brutto = brutto;
            Netto = netto;
            Price = price;
            SumWithoutNds = sumWithoutNds;
            // Nds holds the rate as a percentage, such as 20, and not a fraction such as 0.2;
            // NdsSum is the money amount.
            Nds = nds;
            NdsSum = ndsSum;
            Sum = sum;
        }

        /// <summary>
        /// Порядковый номер.
        /// </summary>
        public int Number { get; }

        /// <summary>
        /// Наименование.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Код товара.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// Единица измерения (сокращенное наименование).
        /// </summary>
        public string UnitName { get; }

        /// <summary>
        /// Единица измерения (код).
        /// </summary>
        public string UnitCode { get; }

        /// <summary>
        /// Вид упаковки.
        /// </summary>
        public string ContainerType { get; }

        /// <summary>
        /// Количество в одном месте.
        /// </summary>
        public decimal AmountInTare { get; }

        /// <summary>
        /// Количество.
        /// </summary>
        public decimal Amount { get; }

        /// <summary>
        /// Масса брутто.
        /// </summary>
        public decimal Brutto { get; }

        /// <summary>
        /// Масса нетто.
        /// </summary>
        public decimal Netto { get; }

        /// <summary>
        /// Цена за единицу без НДС.
        /// </summary>
        public decimal Price { get; }

        /// <summary>
        /// Сумма без НДС.
        /// </summary>
        public decimal SumWithoutNds { get; }

        /// <summary>
        /// Ставка НДС, %.
        /// </summary>
        public decimal Nds { get; }

        /// <summary>
        /// Сумма НДС.
        /// </summary>
        public decimal NdsSum { get; }

        /// <summary>
        /// Сумма с НДС.
        /// </summary>
        public decimal Sum { get; }
    }
}
