/*
 * Holds one line of a VAT invoice: its number, name, quantity, price, sum without VAT and unit
 * name. Every value is fixed in the constructor and only read back through getters. The sum is
 * stored as given and is never computed from quantity and price. For amount 2 and price 10, the
 * class does not check that the sum is 20.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс, описывающий одну позицию счета-фактуры.
    /// </summary>
    public sealed class VatInvoiceOrderItemInfo
    {
        /// <summary>
        /// Position of the line within the invoice, as supplied by the caller.
        /// </summary>
        private readonly int number;
        private readonly string name;
        private readonly decimal amount;
        private readonly decimal price;
        /// <summary>
        /// Taken as given and never recalculated, so it must agree with amount and price.
        /// </summary>
        private readonly decimal sumWithoutVat;
        private readonly string measuringUnitName;

        public VatInvoiceOrderItemInfo(int number, string name, decimal amount, decimal price, decimal sumWithoutVat, string measuringUnitName)
        {
            // The name is the only argument checked for null. A null unit name is accepted and
            // returned as null from MeasuringUnitName.
            if (name == null) throw new ArgumentNullException("name");
            this.number = number;
            this.name = name;
            this.amount = amount;
            this.price = price;
            this.sumWithoutVat = sumWithoutVat;
            this.measuringUnitName = measuringUnitName;
        }

        /// <summary>
        /// Порядковый номер в счете.
        /// </summary>
        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Название.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Количество.
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
        }

        /// <summary>
        /// Цена.
        /// </summary>
        public decimal Price
        {
            get { return price; }
        }

        /// <summary>
        /// Сумма без НДС.
        /// </summary>
        public decimal SumWithoutVat
        {
            get { return sumWithoutVat; }
        }

        /// <summary>
        /// Название единицы измерения.
        /// </summary>
        public string MeasuringUnitName
        {
            // May be null, because the constructor does not check it.
            get { return measuringUnitName; }
        }
    }
}
