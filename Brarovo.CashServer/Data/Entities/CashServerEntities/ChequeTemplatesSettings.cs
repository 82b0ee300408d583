/*
 * Holds the cheque templates from the server's print settings, split by cheque type into XSLT and
 * Razor sets. The constructor resolves each main template through the deserialization cache and
 * files it under the matching cash-server cheque type. The two nested view classes then read those
 * dictionaries through their owner, returning a template's markup, or null when none is stored for
 * that type. The views are created on first access and reused, and GetEngineVersion gives a Razor
 * template's engine version, or 0 when there is none.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal sealed class ChequeTemplatesSettings : IChequeTemplatesSettings
    {
        public ChequeTemplatesSettings()
        { }

        public ChequeTemplatesSettings(Brarovo.Data.ChequePrintSettings serverSettings, IDeserializationContext cache)
        {
            // Both dictionaries are created only here; the parameterless constructor leaves them
            // unset.
            xsltTemplates = new Dictionary<XsltChequeType, IChequeTemplate>();
            razorTemplates = new Dictionary<RazorChequeType, IChequeTemplate>();
            // Each entry of MainTemplates pairs a server cheque type with a server template.
            foreach (var pair in serverSettings.MainTemplates)
            {
                // The cache returns the cash-server ChequeTemplate entity that corresponds to the
                // server template.
                var entity = cache.GetServerEntityFor<ChequeTemplate, Brarovo.Data.ChequeTemplate>(pair.Value);
                // Membership in XsltChequeTypes decides the target. ChequeType.BILL is in the set,
                // so it goes to the XSLT dictionary under its converted type, while any type not
                // listed falls to the Razor dictionary. Add throws on a repeated key, so two
                // server types that convert to the same cash-server type stop the constructor with
                // an exception.
                if (XsltChequeTypes.Contains(pair.Key))
                    xsltTemplates.Add(pair.Key.ToCashServerXsltChequeType(), entity);
                else
                    razorTemplates.Add(pair.Key.ToCashServerRazorChequeType(), entity);
            }
        }

        /// <summary>
        /// Read-only view over the owner's XSLT dictionary; it stores only the owner reference, so
        /// it reflects whatever the owner holds.
        /// </summary>
        private sealed class XsltTemplatesImpl: IXsltTemplates
        {
            private readonly ChequeTemplatesSettings settings;

            internal XsltTemplatesImpl(ChequeTemplatesSettings settings)
            {
                this.settings = settings;
            }

            public string BillCheque
            {
                get { return GetChequeMarkup(XsltChequeType.BillCheque); }
            }

            public string ServiceCheque
            {
                get { return GetChequeMarkup(XsltChequeType.ServiceCheque); }
            }

            public string CashCheque
            {
                get { return GetChequeMarkup(XsltChequeType.CashCheque); }
            }

            public string CashMemoCheque
            {
                get { return GetChequeMarkup(XsltChequeType.CashMemoCheque); }
            }

            public string PriceTicket
            {
                get { return GetChequeMarkup(XsltChequeType.PriceTicket); }
            }

            public string TablesReserveInfo
            {
                get { return GetChequeMarkup(XsltChequeType.TablesReserveInfo); }
            }

            public string DeliveryBill
            {
                get { return GetChequeMarkup(XsltChequeType.DeliveryBill); }
            }

            public string DeliverySticker
            {
                get { return GetChequeMarkup(XsltChequeType.DeliverySticker); }
            }

            public string BraratroCardCheque
            {
                get { return GetChequeMarkup(XsltChequeType.BraratroCard); }
            }

            /// <summary>
            /// Returns the raw template text, or null when the owner has no template for this type;
            /// callers must handle null.
            /// </summary>
            private string GetChequeMarkup(XsltChequeType type)
            {
                IChequeTemplate template;
                return settings.xsltTemplates.TryGetValue(type, out template) ? template.Template : null;
            }
        }

        /// <summary>
        /// Razor counterpart of XsltTemplatesImpl, which also passes engine-version requests to the
        /// owner.
        /// </summary>
        private sealed class RazorTemplatesImpl : IRazorTemplates
        {
            private readonly ChequeTemplatesSettings settings;

            internal RazorTemplatesImpl(ChequeTemplatesSettings settings)
            {
                this.settings = settings;
            }

            /// <summary>
            /// Delegates to the owner so both give the same result: 0 when the type has no
            /// template.
            /// </summary>
            public int GetEngineVersion(RazorChequeType checkType)
            {
                return settings.GetEngineVersion(checkType);
            }

            public string BillCheque
            {
                get { return GetChequeMarkup(RazorChequeType.BillCheque); }
            }

            public string CashMemoCheque
            {
                get { return GetChequeMarkup(RazorChequeType.CashMemoCheque); }
            }

            public string CookingCompleteCheque
            {
                get { return GetChequeMarkup(RazorChequeType.CookingCompleteCheque); }
            }

            public string DeliveryBillCheque
            {
                get { return GetChequeMarkup(RazorChequeType.DeliveryBillCheque); }
            }

            public string DeliverySticker
            {
                get { return GetChequeMarkup(RazorChequeType.DeliverySticker); }
            }

            public string DeliveryStickerForRegularOrder
            {
                get { return GetChequeMarkup(RazorChequeType.DeliveryStickerForRegularOrder); }
            }

            public string CookingCompleteSticker
            {
                get { return GetChequeMarkup(RazorChequeType.CookingCompleteSticker); }
            }

            public string BraratroCard
            {
                get { return GetChequeMarkup(RazorChequeType.BraratroCard); }
            }

            public string BraratroCardShort
            {
                get { return GetChequeMarkup(RazorChequeType.BraratroCardShort); }
            }

            public string PastOrderCashMemoCheque
            {
                get { return GetChequeMarkup(RazorChequeType.PastOrderCashMemoCheque); }
            }

            public string PayInOut
            {
                get { return GetChequeMarkup(RazorChequeType.PayInOut); }
            }

            public string PrepayCheque
            {
                get { return GetChequeMarkup(RazorChequeType.PrepayCheque); }
            }

            public string PriceTicket
            {
                get { return GetChequeMarkup(RazorChequeType.PriceTicket); }
            }

            public string ReceiptCheque
            {
                get { return GetChequeMarkup(RazorChequeType.ReceiptCheque); }
            }

            public string ServiceCheque
            {
                get { return GetChequeMarkup(RazorChequeType.ServiceCheque); }
            }

            public string TablesReserve
            {
                get { return GetChequeMarkup(RazorChequeType.TablesReserve); }
            }

            public string CourierRouteList
            {
                get { return GetChequeMarkup(RazorChequeType.CourierRouteList); }
            }

            public string BanquetPreliminaryCheque
            {
                get { return GetChequeMarkup(RazorChequeType.BanquetPreliminaryCheque); }
            }

            public string CashRegisterChequeAddition
            {
                get { return GetChequeMarkup(RazorChequeType.CashRegisterChequeAddition); }
            }

            public string CashRegisterCorrectionChequeAddition
            {
                get { return GetChequeMarkup(RazorChequeType.CashRegisterCorrectionChequeAddition); }
            }

            public string VatInvoice
            {
                get { return GetChequeMarkup(RazorChequeType.VatInvoice); }
            }
            
            /// <summary>
            /// Same lookup rule as the XSLT view: markup when present, otherwise null.
            /// </summary>
            private string GetChequeMarkup(RazorChequeType type)
            {
                IChequeTemplate template;
                return settings.razorTemplates.TryGetValue(type, out template) ? template.Template : null;
            }
        }

        /// <summary>
        /// Server cheque types whose templates are XSLT; every other type in MainTemplates is
        /// treated as Razor. Adding a type to this set or removing one changes which dictionary its
        /// template lands in, and so which view can return it.
        /// </summary>
        private static readonly HashSet<ChequeType> XsltChequeTypes = new HashSet<ChequeType>
        {
            ChequeType.BILL,
            ChequeType.CASH,
            ChequeType.CASH_MEMO,
            ChequeType.DELIVERY_BILL,
            ChequeType.DELIVERY_STICKER,
            ChequeType.IIKOCARD,
            ChequeType.PRICE_TICKET,
            ChequeType.SERVICE,
            ChequeType.TABLES_RESERVE
        };

        private readonly Dictionary<XsltChequeType, IChequeTemplate> xsltTemplates;
        private readonly Dictionary<RazorChequeType, IChequeTemplate> razorTemplates;
        /// <summary>
        /// The two views are built lazily by the properties below and then reused.
        /// </summary>
        [Transient]
        private IXsltTemplates xslt;
        [Transient]
        private IRazorTemplates razor;

        public IXsltTemplates XsltTemplates
        {
            // Creates the view on the first read and returns the same instance after that.
            get { return xslt ?? (xslt = new XsltTemplatesImpl(this)); }
        }

        public int GetEngineVersion(RazorChequeType chequeType)
        {
            IChequeTemplate template;
            // 0 marks a missing template, for example a Razor cheque type that MainTemplates did
            // not contain.
            return razorTemplates.TryGetValue(chequeType, out template) ? template.EngineVersion : 0;
        }

        public IRazorTemplates RazorTemplates
        {
            get { return razor ?? (razor = new RazorTemplatesImpl(this)); }
        }
    }
}
