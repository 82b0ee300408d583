/*
 * Builds the template models for kitchen service cheques from one KitchenChequesData batch. Each
 * static factory checks its arguments, creates one ConvertContext and converts the shared common
 * data once. It then maps every KitchenChequeData in the batch to one nested cheque type, so all
 * cheques from a single call share that context and that common info. The private base constructor
 * converts the order and wraps the cooking place. Each nested constructor then resolves its
 * entries by Id through the same context and stores its own extra data, such as a course, a delete
 * reason, or a source table or order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
    /// <summary>
    /// Because its only constructor is private, only the nested classes below can derive from it,
    /// so the set of kitchen cheque kinds is fixed inside this class.
    /// </summary>
    internal abstract class KitchenCheque : ChequeBase, IServiceChequeBase
    {
        private readonly int printerCounter;
        private readonly IRestaurantSection cookingPlace;
        private readonly IOrder order;

        /// <summary>
        /// This runs before each nested constructor body, so the order is already converted into
        /// the context when the nested class looks up entries by Id in that same context.
        /// PrinterCounter and Barcode are copied unchanged from chequeData.
        /// </summary>
        private KitchenCheque( ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order, KitchenChequeData chequeData ) :
            base( commonInfo )
        {
            printerCounter = chequeData.PrinterCounter;
            // The cooking place is wrapped through the context's WrapContext rather than
            // converted, so cheques that share a context reuse its wrapping.
            cookingPlace = context.WrapContext.WrapOrGetWrapped( chequeData.CookingPlace );
            this.order = context.ConvertOrGetConverted( order );
            Barcode = chequeData.Barcode;
        }

        public int PrinterCounter
        {
            get { return printerCounter; }
        }

        public IRestaurantSection CookingPlace
        {
            get { return cookingPlace; }
        }

        public IOrder Order
        {
            get { return order; }
        }

        public string Barcode { get; }

        /// <summary>
        /// Like every factory here, this returns a lazy Select. The null check and the common-info
        /// conversion run at call time, but cheques are built only when the result is enumerated.
        /// Enumerating again builds new cheque objects that reuse the same context and commonInfo.
        /// </summary>
        internal static IEnumerable< ITableChangeServiceCheque > CreateTableChangeServiceCheques(
            KitchenChequesData chequesData, Brarovo.CashServer.Services.Data.ITable tableFrom )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );

            // One context per call is shared by every cheque in the batch, and so is the single
            // converted commonInfo.
            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return chequesData.Cheques.Select(
                chequeData => new TableChangeServiceCheque( context, commonInfo, chequesData.Order, chequeData, tableFrom ) );
        }

        /// <summary>
        /// The constructor used here takes chequeData before the two orders, unlike its siblings.
        /// chequesData.Order is passed as the cheque's order and orderFrom as the second order.
        /// </summary>
        internal static IEnumerable< IProductsMoveServiceCheque > CreateProductsMoveServiceCheques(
            KitchenChequesData chequesData, IBaseOrder orderFrom )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return chequesData.Cheques.Select(
                chequeData =>
                    new ProductsMoveServiceCheque( context, commonInfo, chequeData, chequesData.Order, orderFrom ) );
        }

        /// <summary>
        /// isRepeatPrint is applied unchanged to every cheque in the batch and is only stored on
        /// each one.
        /// </summary>
        internal static IEnumerable< IServiceCheque > CreateServiceCheques( KitchenChequesData chequesData,
            bool isRepeatPrint )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData =>
                        new ServiceCheque( context, commonInfo, chequesData.Order, chequeData, isRepeatPrint ) );
        }

        /// <summary>
        /// Built exactly like CreateServiceCheques; only the nested type and the returned interface
        /// differ.
        /// </summary>
        internal static IEnumerable< IBanquetServiceCheque > CreateBanquetServiceCheques(
            KitchenChequesData chequesData,
            bool isRepeatPrint )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData =>
                        new BanquetServiceCheque( context, commonInfo, chequesData.Order, chequeData, isRepeatPrint ) );
        }

        internal static IEnumerable< IWholeCourseServeCheque > CreateWholeCourseServeCheques(
            KitchenChequesData chequesData, int course )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );
            // Only courses 2 through 20 inclusive pass. For example, 1 or 21 throws, while 2 and
            // 20 are accepted. The upper limit 20 appears both in the test and in the message.
            if( course < 2 || course > 20 )
                throw new ArgumentOutOfRangeException( "course", course,
                    string.Format( "Course value cannot be less than 2 or greater than {0}.", 20 ) );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData =>
                        new WholeCourseServeCheque( context, commonInfo, chequesData.Order, chequeData, course ) );
        }

        /// <summary>
        /// Takes no extra data, so each cheque carries only its entries besides the base fields.
        /// </summary>
        internal static IEnumerable< IProductsServeCheque > CreateProductsServeCheques( KitchenChequesData chequesData )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData => new ProductsServeCheque( context, commonInfo, chequesData.Order, chequeData ) );
        }

        internal static IEnumerable< IDeleteProductsServiceCheque > CreateDeleteProductsCheques(
            KitchenChequesData chequesData, string deleteReason )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );
            // Only null is rejected, so an empty reason passes through to every cheque. The
            // modifiers factory below does the same.
            if( deleteReason == null )
                throw new ArgumentNullException( "deleteReason" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData =>
                        new DeleteProductsServiceCheque( context, commonInfo, chequesData.Order, chequeData,
                            deleteReason ) );
        }

        internal static IEnumerable< IDeleteModifiersServiceCheque > CreateDeleteModifiersCheques(
            KitchenChequesData chequesData, string deleteReason )
        {
            if( chequesData == null )
                throw new ArgumentNullException( "chequesData" );
            if( deleteReason == null )
                throw new ArgumentNullException( "deleteReason" );

            ConvertContext context = new ConvertContext();
            IChequeCommonInfo commonInfo = context.Convert( chequesData.ChequeCommonData );

            return
                chequesData.Cheques.Select(
                    chequeData =>
                        new DeleteModifiersServiceCheque( context, commonInfo, chequesData.Order, chequeData,
                            deleteReason ) );
        }

        /// <summary>
        /// A cheque for moving an order to another table. It keeps the listed entries and the
        /// wrapped table they came from.
        /// </summary>
        private sealed class TableChangeServiceCheque : KitchenCheque, ITableChangeServiceCheque
        {
            private readonly IEnumerable< IOrderEntry > entries;
            private readonly IxteMex.PrintTemplates.RmsEntityWrappers.ITable tableFrom;

            internal TableChangeServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order,
                KitchenChequeData chequeData, Brarovo.CashServer.Services.Data.ITable tableFrom ) :
                    base( context, commonInfo, order, chequeData )
            {
                // ToList resolves every Id once, here, instead of on each read of Entries, and
                // keeps the order of ChequeEntries.
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
                // The source table is wrapped together with its section, which is looked up from
                // the table itself.
                this.tableFrom = context.WrapContext.WrapOrGetWrapped( tableFrom, tableFrom.GetSection() );
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }

            public IxteMex.PrintTemplates.RmsEntityWrappers.ITable TableFrom
            {
                get { return tableFrom; }
            }
        }

        /// <summary>
        /// A cheque for moving products between orders. It stores the converted entries and the
        /// converted source order.
        /// </summary>
        private sealed class ProductsMoveServiceCheque : KitchenCheque, IProductsMoveServiceCheque
        {
            private readonly IEnumerable< IOrderEntry > entries;
            private readonly IOrder orderFrom;

            internal ProductsMoveServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo,
                KitchenChequeData chequeData,
                IBaseOrder order, IBaseOrder orderFrom ) :
                    base( context, commonInfo, order, chequeData )
            {
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
                // orderFrom is converted into the same context as the cheque's own order.
                this.orderFrom = context.ConvertOrGetConverted( orderFrom );
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }

            public IOrder OrderFrom
            {
                get { return orderFrom; }
            }
        }

        /// <summary>
        /// The ordinary kitchen service cheque: its entries plus the batch-wide repeat-print flag.
        /// </summary>
        private sealed class ServiceCheque : KitchenCheque, IServiceCheque
        {
            private readonly bool isRepeatPrint;
            private readonly IEnumerable< IOrderEntry > entries;

            internal ServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order,
                KitchenChequeData chequeData, bool isRepeatPrint ) :
                    base( context, commonInfo, order, chequeData )
            {
                this.isRepeatPrint = isRepeatPrint;
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public bool IsRepeatPrint
            {
                get { return isRepeatPrint; }
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }
        }

        /// <summary>
        /// Holds the same data as ServiceCheque but is exposed through the banquet interface.
        /// </summary>
        private sealed class BanquetServiceCheque : KitchenCheque, IBanquetServiceCheque
        {
            private readonly bool isRepeatPrint;
            private readonly IEnumerable< IOrderEntry > entries;

            internal BanquetServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order,
                KitchenChequeData chequeData, bool isRepeatPrint ) :
                    base( context, commonInfo, order, chequeData )
            {
                this.isRepeatPrint = isRepeatPrint;
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public bool IsRepeatPrint
            {
                get { return isRepeatPrint; }
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }
        }

        /// <summary>
        /// Its only own data is the list of entries to serve.
        /// </summary>
        private sealed class ProductsServeCheque : KitchenCheque, IProductsServeCheque
        {
            private readonly IEnumerable< IOrderEntry > entries;

            internal ProductsServeCheque( ConvertContext context, IChequeCommonInfo commonInfo,
                IBaseOrder order, KitchenChequeData chequeData ) :
                    base( context, commonInfo, order, chequeData )
            {
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }
        }

        /// <summary>
        /// Serves a whole course. The course number was already range-checked by the factory.
        /// </summary>
        private sealed class WholeCourseServeCheque : KitchenCheque, IWholeCourseServeCheque
        {
            private readonly int course;
            private readonly IEnumerable< IOrderEntry > entries;

            internal WholeCourseServeCheque( ConvertContext context, IChequeCommonInfo commonInfo, IBaseOrder order,
                KitchenChequeData chequeData, int course ) :
                    base( context, commonInfo, order, chequeData )
            {
                this.course = course;
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public int Course
            {
                get { return course; }
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }
        }

        /// <summary>
        /// Carries the deleted product entries together with the reason, which the factory
        /// guarantees is not null.
        /// </summary>
        private sealed class DeleteProductsServiceCheque : KitchenCheque, IDeleteProductsServiceCheque
        {
            private readonly string deleteReason;
            private readonly IEnumerable< IOrderEntry > entries;

            internal DeleteProductsServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo,
                IBaseOrder order,
                KitchenChequeData chequeData, string deleteReason ) :
                    base( context, commonInfo, order, chequeData )
            {
                this.deleteReason = deleteReason;
                entries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IOrderEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public string DeleteReason
            {
                get { return deleteReason; }
            }

            public IEnumerable< IOrderEntry > Entries
            {
                get { return entries; }
            }
        }

        /// <summary>
        /// Unlike its siblings, it exposes modifier entries rather than order entries.
        /// </summary>
        private sealed class DeleteModifiersServiceCheque : KitchenCheque, IDeleteModifiersServiceCheque
        {
            private readonly string deleteReason;
            private readonly IEnumerable< IModifierEntry > modifierEntries;

            internal DeleteModifiersServiceCheque( ConvertContext context, IChequeCommonInfo commonInfo,
                IBaseOrder order, KitchenChequeData chequeData, string deleteReason ) :
                    base( context, commonInfo, order, chequeData )
            {
                this.deleteReason = deleteReason;
                // Each Id in ChequeEntries is resolved as an IModifierEntry, not an IOrderEntry.
                // ToList does all the lookups at construction.
                modifierEntries =
                    chequeData.ChequeEntries.Select( orderEntry => context.GetConverted< IModifierEntry >( orderEntry.Id ) )
                              .ToList();
            }

            public string DeleteReason
            {
                get { return deleteReason; }
            }

            public IEnumerable< IModifierEntry > ModifierEntries
            {
                get { return modifierEntries; }
            }
        }
    }
}
