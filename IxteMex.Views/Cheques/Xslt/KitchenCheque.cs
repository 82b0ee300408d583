/*
 * Builds kitchen cheque models for XSLT print templates: service, banquet service, whole-course
 * serve, products serve, delete-products and delete-modifiers cheques. Each Create method checks
 * its arguments, builds one ChequeSettings and one OrderInfo, then lazily maps every
 * KitchenChequeData in the batch to a cheque of the matching nested type. The abstract base holds
 * what all kinds share: the settings, a KitchenChequeInfo combining order details with the
 * cheque's course flag and printer counter, and the cheque's mix groups grouped by course.
 * Subclasses only add their own values, such as a repeat flag, banquet number, course or delete
 * reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;

namespace IxteMex.Views.Cheques.Xslt
{
    /// <summary>
    /// Only nested types can derive from this class, because its sole constructor is private.
    /// </summary>
    internal abstract class KitchenCheque : ChequeBase
    {
        #region Constructors
        /// <summary>
        /// The course grouping is stored as a deferred query over chequeData.MixGroups, so it is
        /// regrouped on every enumeration of CourseGroups.
        /// </summary>
        private KitchenCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData)
        {
            this.settings = settings;
            info = new KitchenChequeInfo(orderInfo, chequeData);
            courseGroups = CreateCourseGroups(chequeData);
        }
        #endregion

        #region IChequeLayout members
        public IChequeSettings Settings => settings;

        public IKitchenChequeInfo Info => info;

        public IEnumerable<IKitchenChequeCourseGroup> CourseGroups => courseGroups;
        #endregion

        #region Private methods
        private static IEnumerable<IKitchenChequeCourseGroup> CreateCourseGroups(KitchenChequeData chequeData)
        {
            // Groups come out in ascending course order, and mix groups keep their original order
            // within each group. For mix groups with courses 2, 1, 2, this gives course 1 with one
            // item, then course 2 with the other two items in their given order.
            return chequeData.MixGroups.GroupBy(mixGroup => mixGroup.Course).OrderBy(mixGroupsByCourse => mixGroupsByCourse.Key).Select(mixGroupsByCourse => new KitchenChequeCourseGroup(mixGroupsByCourse.Key, mixGroupsByCourse));
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// In every factory here, argument checks run at call time, while cheques are built only
        /// when the result is enumerated. Each enumeration creates new cheques, all sharing one
        /// settings instance and one OrderInfo instance.
        /// </summary>
        internal static IEnumerable<IService> CreateServiceCheques(KitchenChequesData chequesData, bool isRepeatedPrint)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new ServiceCheque(settings, orderInfo, chequeData, isRepeatedPrint));
        }

        /// <summary>
        /// Every cheque in the batch gets the same banquet number and the same repeat flag.
        /// </summary>
        internal static IEnumerable<IBanquetService> CreateBanquetServiceCheques(KitchenChequesData chequesData, int banquetNumber, bool isRepeatedPrint)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new BanquetServiceCheque(settings, orderInfo, chequeData, isRepeatedPrint, banquetNumber));
        }

        internal static IEnumerable<IWholeCourseServe> CreateWholeCourseServeCheques(KitchenChequesData chequesData, int course)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            // Accepts courses 2 through 20 inclusive, so 1 or 21 throws
            // ArgumentOutOfRangeException.
            if (course < 2 || course > 20)
            {
                throw new ArgumentOutOfRangeException("course", course, string.Format("Course value cannot be less than 2 or greater than {0}.", 20));
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new WholeCourseServeCheque(settings, orderInfo, chequeData, course));
        }

        internal static IEnumerable<IProductsServe> CreateProductsServeCheques(KitchenChequesData chequesData)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new ProductsServeCheque(settings, orderInfo, chequeData));
        }

        internal static IEnumerable<IDeleteProducts> CreateDeleteProductsCheques(KitchenChequesData chequesData, string deleteReason)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            // Only null is rejected here; an empty reason passes through to the cheque.
            // CreateDeleteModifiersCheques applies the same rule.
            if (deleteReason == null)
            {
                throw new ArgumentNullException("deleteReason");
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new DeleteProductsCheque(settings, orderInfo, chequeData, deleteReason));
        }

        internal static IEnumerable<IDeleteModifiers> CreateDeleteModifiersCheques(KitchenChequesData chequesData, string deleteReason)
        {
            if (chequesData == null)
            {
                throw new ArgumentNullException("chequesData");
            }

            if (deleteReason == null)
            {
                throw new ArgumentNullException("deleteReason");
            }

            // Настройки чека
            var settings = new ChequeSettings(chequesData.ChequeCommonData);

            var orderInfo = new OrderInfo(chequesData.Order);
            return chequesData.Cheques.Select(chequeData => new DeleteModifiersCheque(settings, orderInfo, chequeData, deleteReason));
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Wraps the order and reads each value from it on every access rather than copying it.
        /// </summary>
        private sealed class OrderInfo : IOrderInfo
        {
            #region Constructors
            internal OrderInfo(IBaseOrder order)
            {
                this.order = order;
            }
            #endregion

            #region IOrderInfo members
            public int Number => order.Number;

            /// <summary>
            /// Reports only the number of the table exposed as Tables.First.
            /// </summary>
            public int TableNumber => order.Tables.First.Num;

            public string SectionName => order.RestaurantSection.Name;

            public int GuestsCount => order.Guests.Count;

            /// <summary>
            /// Null when the order has no waiter.
            /// </summary>
            public string WaiterName => order.Waiter == null ? null : order.Waiter.Name;

            public DateTime OrderOpenTime => order.OpenTime;
            #endregion

            #region Fields
            private readonly IBaseOrder order;
            #endregion
        }

        private sealed class KitchenChequeInfo : IKitchenChequeInfo
        {
            #region Constructors
            /// <summary>
            /// Unlike OrderInfo, this copies the course flag and printer counter at construction,
            /// so later changes to chequeData do not show up here.
            /// </summary>
            internal KitchenChequeInfo(IOrderInfo order, KitchenChequeData chequeData)
            {
                this.order = order;
                hasCourses = chequeData.HasHonDefaultCourses;
                printerCounter = chequeData.PrinterCounter;
            }
            #endregion

            #region Exposed Properties
            public IOrderInfo Order => order;

            public bool HasCourses => hasCourses;

            public int PrinterCounter => printerCounter;
            #endregion

            #region Fields
            private readonly IOrderInfo order;
            private readonly bool hasCourses;
            private readonly int printerCounter;
            #endregion
        }

        /// <summary>
        /// Holds one course number with its cheque items exactly as given, without copying them.
        /// The items are the grouping produced by CreateCourseGroups.
        /// </summary>
        private sealed class KitchenChequeCourseGroup : IKitchenChequeCourseGroup
        {
            #region Constructors
            internal KitchenChequeCourseGroup(int course, IEnumerable<IKitchenChequeItem> chequeMixGroups)
            {
                this.course = course;
                this.chequeMixGroups = chequeMixGroups;
            }
            #endregion

            #region IKitchenChequeCourseGroup members
            public int Course => course;

            public IEnumerable<IKitchenChequeItem> ChequeItems => chequeMixGroups;
            #endregion

            #region Fields
            private readonly int course;
            private readonly IEnumerable<IKitchenChequeItem> chequeMixGroups;
            #endregion
        }

        /// <summary>
        /// Adds only the repeated-print flag to the shared layout.
        /// </summary>
        private sealed class ServiceCheque : KitchenCheque, IService
        {
            #region Constructors
            internal ServiceCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData, bool isRepeatedPrint)
                : base(settings, orderInfo, chequeData)
            {
                this.isRepeatedPrint = isRepeatedPrint;
            }
            #endregion

            #region IService members
            public bool IsRepeatedPrint => isRepeatedPrint;
            #endregion

            #region Fields
            private readonly bool isRepeatedPrint;
            #endregion
        }

        private sealed class BanquetServiceCheque : KitchenCheque, IBanquetService
        {
            #region Constructors
            internal BanquetServiceCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData, bool isRepeatedPrint, int banquetNumber)
                : base(settings, orderInfo, chequeData)
            {
                this.isRepeatedPrint = isRepeatedPrint;
                this.banquetNumber = banquetNumber;
            }
            #endregion

            #region IBanquetService members
            public bool IsRepeatedPrint => isRepeatedPrint;

            public int BanquetNumber => banquetNumber;
            #endregion

            #region Fields
            private readonly bool isRepeatedPrint;
            private readonly int banquetNumber;
            #endregion
        }

        private sealed class WholeCourseServeCheque : KitchenCheque, IWholeCourseServe
        {
            #region Constructors
            internal WholeCourseServeCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData, int course)
                : base(settings, orderInfo, chequeData)
            {
                this.course = course;
            }
            #endregion

            #region IWholeCourseServe members
            /// <summary>
            /// Returns the course passed to the factory, not the key of the course group.
            /// </summary>
            public int Course => course;

            /// <summary>
            /// Single throws InvalidOperationException unless the cheque's mix groups span exactly
            /// one course, so whole-course data must hold one course. No mix groups at all also
            /// throws.
            /// </summary>
            public IEnumerable<IKitchenChequeItem> ChequeItems => CourseGroups.Single().ChequeItems;

            /// <summary>
            /// These two properties expose the shared info's values directly for the template.
            /// </summary>
            public int PrinterCounter => Info.PrinterCounter;

            public IOrderInfo Order => Info.Order;
            #endregion

            #region Fields
            private readonly int course;
            #endregion
        }

        /// <summary>
        /// Adds nothing to the shared layout beyond the IProductsServe interface.
        /// </summary>
        private sealed class ProductsServeCheque : KitchenCheque, IProductsServe
        {
            #region Constructors
            internal ProductsServeCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData)
                : base(settings, orderInfo, chequeData)
            {
            }
            #endregion
        }

        /// <summary>
        /// The two delete cheques carry the same data and differ only in the interface they expose.
        /// </summary>
        private sealed class DeleteProductsCheque : KitchenCheque, IDeleteProducts
        {
            #region Constructors
            internal DeleteProductsCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData, string deleteReason)
                : base(settings, orderInfo, chequeData)
            {
                this.deleteReason = deleteReason;
            }
            #endregion

            #region IDeleteProducts members
            public string DeleteReason => deleteReason;
            #endregion

            #region Fields
            private readonly string deleteReason;
            #endregion
        }

        private sealed class DeleteModifiersCheque : KitchenCheque, IDeleteModifiers
        {
            #region Constructors
            internal DeleteModifiersCheque(IChequeSettings settings, IOrderInfo orderInfo, KitchenChequeData chequeData, string deleteReason)
                : base(settings, orderInfo, chequeData)
            {
                this.deleteReason = deleteReason;
            }
            #endregion

            #region IDeleteModifiers members
            public string DeleteReason => deleteReason;
            #endregion

            #region Fields
            private readonly string deleteReason;
            #endregion
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the base constructor and exposed read-only to every subclass through the
        /// public properties.
        /// </summary>
        private readonly IChequeSettings settings;
        private readonly IKitchenChequeInfo info;
        private readonly IEnumerable<IKitchenChequeCourseGroup> courseGroups;
        #endregion
    }
}
