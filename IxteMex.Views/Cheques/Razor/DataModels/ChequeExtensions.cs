/*
 * Wraps cheque extension content for the print templates. The bill version holds a lazily loaded
 * collection of extensions. For each of its four header and footer slots, it gives one element per
 * extension, in collection order. The receipt version takes its before and after sequences from
 * the cash register extensions when it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
    internal sealed class BillChequeExtensions : IBillChequeExtensions
    {
        /// <summary>
        /// Nothing is loaded until the first read of any slot property. After that, all four
        /// properties share the same loaded collection.
        /// </summary>
        private readonly Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions;

        internal BillChequeExtensions(Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
        {
            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));
            this.chequeExtensions = chequeExtensions;
        }

        public IEnumerable<XElement> BeforeHeader
        {
            // The Select is deferred, so the projection runs again each time the result is
            // enumerated, over the collection already loaded.
            get { return chequeExtensions.Value.Select(chequeExtension => chequeExtension.BeforeHeader); }
        }

        public IEnumerable<XElement> AfterHeader
        {
            get { return chequeExtensions.Value.Select(chequeExtension => chequeExtension.AfterHeader); }
        }

        public IEnumerable<XElement> BeforeFooter
        {
            get { return chequeExtensions.Value.Select(chequeExtension => chequeExtension.BeforeFooter); }
        }

        public IEnumerable<XElement> AfterFooter
        {
            get { return chequeExtensions.Value.Select(chequeExtension => chequeExtension.AfterFooter); }
        }
    }

    internal sealed class ReceiptChequeExtensions : IReceiptChequeExtensions
    {
        private readonly IEnumerable<XElement> beforeCheque;

        private readonly IEnumerable<XElement> afterCheque;

        internal ReceiptChequeExtensions(CashRegisterChequeExtensions chequeExtensions)
        {
            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));
            // The sequences are captured once here, and later reads return these same references.
            beforeCheque = chequeExtensions.BeforeCheque;
            afterCheque = chequeExtensions.AfterCheque;
        }

        public IEnumerable<XElement> BeforeCheque
        {
            get { return beforeCheque; }
        }

        public IEnumerable<XElement> AfterCheque
        {
            get { return afterCheque; }
        }
    }
}
