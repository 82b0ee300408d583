/*
 * Models one product line of an order: the product, quantity and money figures, the guest it is
 * for, kitchen timing, status, deletion details, course, kitchen section, waiter and modifiers.
 * The public constructor binds a new instance to its order and gives it three empty modifier
 * lists, whose references cannot be replaced from outside but which can be filled. Everything else
 * is plain settable state. GetObjectData writes twenty-three values under string keys and the
 * private constructor reads the same keys back, so the modifier lists then come from the
 * serialized data rather than from fresh empty lists.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Security.Permissions;


    using Organization.Sections;

    using Security;

    /// <summary>
    ///     Продукт заказа.
    /// </summary>
    [Serializable]
    internal sealed class OrderItemProduct : Api.Data.Entity, IOrderItemProduct, ISerializable
    {
        /// <summary>
        /// Order is assigned only here and in the deserialization constructor, and the lists are
        /// created here so callers can add to them without null checks.
        /// </summary>
        public OrderItemProduct(Guid id, IOrder order) : base(id)
        {
            Order = order;
            AssignedModifiers = new List<IOrderItemModifier>();
            AvailableSimpleModifiers = new List<IFixedSimpleModifier>();
            AvailableGroupModifiers = new List<IFixedGroupModifier>();
        }

        public IProduct Product { get; set; }

        /// <summary>
        /// Amount is decimal, so fractional quantities can be stored; nothing in this class relates
        /// Amount, Price, Cost and ResultSum, so each keeps the value assigned to it.
        /// </summary>
        public decimal Amount { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        ///     Итоговая сумма.
        /// </summary>
        public decimal ResultSum { get; set; }

        public IOrderItemGuest Guest { get; set; }

        /// <summary>
        /// Дата печати. Если null - еще не был напечатан
        /// </summary>
        public DateTime? PrintTime { get; set; }

        /// <summary>
        /// Дата старта приготовления. coocking_start_time Nullable дата
        /// </summary>
        public DateTime? CookingStartTime { get; set; }

        /// <summary>
        /// Дата окончания приготовления. cooking_finish_time Nullable дата
        /// </summary>
        public DateTime? CookingFinishTime { get; set; }

        /// <summary>
        /// Длительность готовки. cooking_time Nullable интервал
        /// </summary>
        public TimeSpan? CookingTime { get; set; }

        /// <summary>
        /// Дата подачи. serve_time Nullable дата
        /// </summary>
        public DateTime? ServeTime { get; set; }

        public OrderItemStatus Status { get; set; }

        /// <summary>
        /// Выставление признака удалена позиция или нет.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Причины удаления позиции.
        /// </summary>
        public IDeletionMethod DeletionMethod { get; set; }

        public IOrderItemProductComment Comment { get; set; }

        public OrderItemCourse Course { get; set; }

        /// <summary>
        /// Кухня, на которую относится данный продукт, может быть null.
        /// </summary>
        public IRestaurantSection Kitchen { get; set; }

        /// <summary>
        /// The private setter fixes the list reference after construction, but the list itself is
        /// mutable, so entries can still be added or removed through this property.
        /// </summary>
        public List<IOrderItemModifier> AssignedModifiers { get; private set; }

        public List<IFixedSimpleModifier> AvailableSimpleModifiers { get; private set; }

        public List<IFixedGroupModifier> AvailableGroupModifiers { get; private set; }

        public IUser Waiter { get; set; }

        /// <summary>
        ///     Заказ, к которому относится позиция.
        /// </summary>
        public IOrder Order { get; private set; }

        /// <summary>
        /// Every key read here must have been written by GetObjectData, because GetValue throws
        /// SerializationException for a missing key; a value written as null comes back as null,
        /// which for the lists means a null list instead of the empty one the public constructor
        /// creates.
        /// </summary>
        private OrderItemProduct(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            Guest = (IOrderItemGuest)info.GetValue("Guest", typeof(IOrderItemGuest));
            // Nullable values are stored boxed, so an unset time is written as null and read back
            // as null, while a set time unboxes to a DateTime that the cast to DateTime? restores.
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            // Enum values are stored boxed with their own type, so Status and Course come back as
            // the same enum members.
            Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Comment = (IOrderItemProductComment)info.GetValue("Comment", typeof(IOrderItemProductComment));
            Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            AssignedModifiers = (List<IOrderItemModifier>)info.GetValue("AssignedModifiers", typeof(List<IOrderItemModifier>));
            AvailableSimpleModifiers = (List<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(List<IFixedSimpleModifier>));
            AvailableGroupModifiers = (List<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(List<IFixedGroupModifier>));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the serialization formatter permission
        /// under code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Without this check a null info would fail at the first AddValue with a
            // NullReferenceException; the explicit check names the parameter instead.
            if (info == null)
                throw new ArgumentNullException("info");

            // The order of AddValue calls does not matter to the reader, which looks values up by
            // key, but the key strings must match those in the private constructor exactly.
            info.AddValue("Id", Id);
            info.AddValue("Order", Order);
            info.AddValue("Product", Product);
            info.AddValue("Amount", Amount);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("Guest", Guest);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("CookingStartTime", CookingStartTime);
            info.AddValue("CookingFinishTime", CookingFinishTime);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("Status", Status);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("Comment", Comment);
            info.AddValue("Course", Course);
            info.AddValue("Kitchen", Kitchen);
            // The list objects themselves are added, so their contents at the moment of
            // serialization are what gets stored.
            info.AddValue("AssignedModifiers", AssignedModifiers);
            info.AddValue("AvailableSimpleModifiers", AvailableSimpleModifiers);
            info.AddValue("AvailableGroupModifiers", AvailableGroupModifiers);
            info.AddValue("Waiter", Waiter);
        }
    }
}
