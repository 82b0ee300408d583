/*
 * Builds the print-template models for kitchen service cheques. Each static factory checks its
 * arguments, creates one ConvertContext and converts the cheque common data once. It then projects
 * every KitchenChequeData in the batch into one of the private nested cheque types. All cheques
 * from one call share that context and that common info, so the order, cooking places and entries
 * pass through one conversion state. The base constructor fills the printer counter, cooking
 * place, order and barcode, and each nested constructor then adds its own entries and extra
 * values. The factories return deferred LINQ sequences, so cheques are built only when the result
 * is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

using IOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IRestaurantSection = IxteMex.PrintTemplates.RmsEntityWrappers.IRestaurantSection;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <summary>
    /// The constructor is private, so only the nested types below can derive from this class, and
    /// outside code gets instances only through the static factories.
    /// </summary>
    internal abstract class KitchenCheque : ChequeBase, IServiceChequeBase
    {
        /// <summary>
        /// Runs before every derived constructor body, so the order has gone through the shared
        /// context before a derived type looks up entries by id with GetConverted.
        /// </summary>
        private KitchenCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData)
            : base(commonInfo)
        {
            PrinterCounter = chequeData.PrinterCounter;
            // The cooking place is wrapped through the context's WrapContext rather than converted
            // like the order.
            CookingPlace = context.WrapContext.WrapOrGetWrapped(chequeData.CookingPlace);
            Order = context.ConvertOrGetConverted(order);
            Barcode = chequeData.Barcode;
        }

        public int PrinterCounter { get; }

        public IRestaurantSection CookingPlace { get; }

        public IOrder Order { get; }

        public string Barcode { get; }

        /// <summary>
        /// chequesData.Cheques is read at once, and Select throws if it is null. chequesData.Order
        /// is read, and each cheque built, only when the result is enumerated. Enumerating twice
        /// builds a second set of cheque objects against the same context.
        /// </summary>
        internal static IEnumerable<ITableChangeServiceCheque> CreateTableChangeServiceCheques(KitchenChequesData chequesData, ITable tableFrom)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            // One context per call, captured by the lambda and shared by every cheque in the
            // batch.
            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            // Every cheque in the batch gets the same commonInfo instance and the same tableFrom.
            return chequesData.Cheques.Select(chequeData => new TableChangeServiceCheque(context, commonInfo, chequesData.Order, chequeData, tableFrom));
        }

        internal static IEnumerable<IProductsMoveServiceCheque> CreateProductsMoveServiceCheques(KitchenChequesData chequesData, IBaseOrder orderFrom)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            // ProductsMoveServiceCheque takes chequeData before the order, unlike its sibling
            // types, so the argument order here differs from the other factories.
            return chequesData.Cheques.Select(chequeData => new ProductsMoveServiceCheque(context, commonInfo, chequeData, chequesData.Order, orderFrom));
        }

        internal static IEnumerable<IServiceCheque> CreateServiceCheques(KitchenChequesData chequesData, bool isRepeatPrint)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            // isRepeatPrint is copied unchanged onto every cheque in the batch.
            return chequesData.Cheques.Select(chequeData => new ServiceCheque(context, commonInfo, chequesData.Order, chequeData, isRepeatPrint));
        }

        internal static IEnumerable<IBanquetServiceCheque> CreateBanquetServiceCheques(KitchenChequesData chequesData, bool isRepeatPrint)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            return chequesData.Cheques.Select(chequeData => new BanquetServiceCheque(context, commonInfo, chequesData.Order, chequeData, isRepeatPrint));
        }

        internal static IEnumerable<IWholeCourseServeCheque> CreateWholeCourseServeCheques(KitchenChequesData chequesData, int course)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            // Accepts 2 through 20 inclusive: a course of 2 or 20 passes, while 1 or 21 throws
            // with the value attached. The method is not an iterator, so this check runs at call
            // time, before any cheque is built.
            if (course < 2 || course > 20)
            {
                throw new System.ArgumentOutOfRangeException(nameof(course), course, string.Format("Course value cannot be less than 2 or greater than {0}.", 20));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            return chequesData.Cheques.Select(chequeData => new WholeCourseServeCheque(context, commonInfo, chequesData.Order, chequeData, course));
        }

        internal static IEnumerable<IProductsServeCheque> CreateProductsServeCheques(KitchenChequesData chequesData)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            return chequesData.Cheques.Select(chequeData => new ProductsServeCheque(context, commonInfo, chequesData.Order, chequeData));
        }

        internal static IEnumerable<IDeleteProductsServiceCheque> CreateDeleteProductsCheques(KitchenChequesData chequesData, string deleteReason)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            // Only null is rejected; an empty reason reaches every cheque's DeleteReason as is.
            if (deleteReason == null)
            {
                throw new System.ArgumentNullException(nameof(deleteReason));
            }

            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            return chequesData.Cheques.Select(chequeData => new DeleteProductsServiceCheque(context, commonInfo, chequesData.Order, chequeData, deleteReason));
        }

        internal static IEnumerable<IDeleteModifiersServiceCheque> CreateDeleteModifiersCheques(KitchenChequesData chequesData, string deleteReason)
        {
            if (chequesData == null)
            {
                throw new System.ArgumentNullException(nameof(chequesData));
            }

            if (deleteReason == null)
            {
                throw new System.ArgumentNullException(nameof(deleteReason));
            }

            // Same flow as CreateDeleteProductsCheques, but the nested type resolves the entries
            // as modifier entries.
            var context = new ConvertContext();
            var commonInfo = context.Convert(chequesData.ChequeCommonData);
            return chequesData.Cheques.Select(chequeData => new DeleteModifiersServiceCheque(context, commonInfo, chequesData.Order, chequeData, deleteReason));
        }

        private sealed class TableChangeServiceCheque : KitchenCheque, ITableChangeServiceCheque
        {
            internal TableChangeServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData, ITable tableFrom)
                : base(context, commonInfo, order, chequeData)
            {
                // ToList resolves every entry id against the shared context while the cheque is
                // being built. Entries then holds that fixed list instead of querying the context
                // again on each read.
                Entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
                // The previous table is wrapped together with the section that GetSection returns
                // for it.
                TableFrom = context.WrapContext.WrapOrGetWrapped(tableFrom, tableFrom.GetSection());
            }

            public IEnumerable<IOrderEntry> Entries { get; }

            public IxteMex.PrintTemplates.RmsEntityWrappers.ITable TableFrom { get; }
        }

        private sealed class ProductsMoveServiceCheque : KitchenCheque, IProductsMoveServiceCheque
        {
            internal ProductsMoveServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, KitchenChequeData chequeData, IBaseOrder order, IBaseOrder orderFrom)
                : base(context, commonInfo, order, chequeData)
            {
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
                // orderFrom is converted after the entries, through the same context the base
                // constructor used for the order.
                this.orderFrom = context.ConvertOrGetConverted(orderFrom);
            }

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;

            private readonly IOrder orderFrom;

            public IOrder OrderFrom => orderFrom;
        }

        private sealed class ServiceCheque : KitchenCheque, IServiceCheque
        {
            internal ServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData, bool isRepeatPrint)
                : base(context, commonInfo, order, chequeData)
            {
                // Stored once; every cheque from one factory call carries the same value.
                this.isRepeatPrint = isRepeatPrint;
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
            }

            private readonly bool isRepeatPrint;

            public bool IsRepeatPrint => isRepeatPrint;

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;
        }

        /// <summary>
        /// Same shape as ServiceCheque, but it implements IBanquetServiceCheque, so templates reach
        /// it through that interface.
        /// </summary>
        private sealed class BanquetServiceCheque : KitchenCheque, IBanquetServiceCheque
        {
            internal BanquetServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData, bool isRepeatPrint)
                : base(context, commonInfo, order, chequeData)
            {
                this.isRepeatPrint = isRepeatPrint;
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
            }

            private readonly bool isRepeatPrint;

            public bool IsRepeatPrint => isRepeatPrint;

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;
        }

        private sealed class ProductsServeCheque : KitchenCheque, IProductsServeCheque
        {
            internal ProductsServeCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData)
                : base(context, commonInfo, order, chequeData)
            {
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
            }

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;
        }

        private sealed class WholeCourseServeCheque : KitchenCheque, IWholeCourseServeCheque
        {
            internal WholeCourseServeCheque(
                ConvertContext context,
                IChequeCommonInfo commonInfo,
                IBaseOrder order,
                KitchenChequeData chequeData,
                int course)
                : base(context, commonInfo, order, chequeData)
            {
                // Holds the course value the factory has already checked to lie in 2 through 20.
                this.course = course;
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
            }

            private readonly int course;

            public int Course => course;

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;
        }

        private sealed class DeleteProductsServiceCheque : KitchenCheque, IDeleteProductsServiceCheque
        {
            internal DeleteProductsServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData, string deleteReason)
                : base(context, commonInfo, order, chequeData)
            {
                this.deleteReason = deleteReason;
                entries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IOrderEntry>(orderEntry.Id)).ToList();
            }

            private readonly string deleteReason;

            public string DeleteReason => deleteReason;

            private readonly IEnumerable<IOrderEntry> entries;

            public IEnumerable<IOrderEntry> Entries => entries;
        }

        private sealed class DeleteModifiersServiceCheque : KitchenCheque, IDeleteModifiersServiceCheque
        {
            internal DeleteModifiersServiceCheque(ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData, string deleteReason)
                : base(context, commonInfo, order, chequeData)
            {
                this.deleteReason = deleteReason;
                // Each id is looked up as an IModifierEntry rather than an IOrderEntry, so the ids
                // in ChequeEntries here must resolve to modifier entries in the context.
                modifierEntries = chequeData.ChequeEntries.Select(orderEntry => context.GetConverted<IModifierEntry>(orderEntry.Id)).ToList();
            }

            private readonly string deleteReason;

            public string DeleteReason => deleteReason;

            private readonly IEnumerable<IModifierEntry> modifierEntries;

            public IEnumerable<IModifierEntry> ModifierEntries => modifierEntries;
        }
    }
}
