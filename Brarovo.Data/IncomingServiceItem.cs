/*
 * Line of an incoming service document that adds nothing of its own; both public constructors pass
 * their arguments unchanged to ServiceItem, which keeps the account and sends the rest on to
 * AbstractInvoiceItem.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using System.Data.Linq.Mapping;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись в поступлении-услуге
    /// </summary>
    [DataClass("IncomingServiceItem")]
    public class IncomingServiceItem : ServiceItem
    {
        protected IncomingServiceItem()
        {
        }

        public IncomingServiceItem(Guid id, int num,
            Product product, decimal amount,
            MeasureUnit amountUnit, AbstractInvoiceDocument invoice,
            Store store, string code,
            decimal? price, decimal priceWithoutNds,
            MeasureUnit priceUnit, decimal? sum, Account account)
            : base(id, num, product, amount,
                amountUnit, invoice, store,
                code, price, priceWithoutNds, priceUnit,
                sum, account)
        {
        }

        /// <summary>
        /// Short form with no number, units, store, code, price, sum or account; ServiceItem leaves
        /// the account null in this case.
        /// </summary>
        public IncomingServiceItem(Guid id, Product product, decimal amount,
            AbstractInvoiceDocument invoice, decimal priceWithoutNds)
            : base(id, product, amount, invoice, priceWithoutNds)
        {
        }
    }
}
