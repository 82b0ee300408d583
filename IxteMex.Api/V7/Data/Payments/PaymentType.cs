extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Payments
{
    /// <summary>
    /// Тип оплаты
    /// </summary>
    [Serializable]
    internal sealed class PaymentType : Api.Data.Entity, IPaymentType, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// Creates a payment type under the given id. All flags start false until set.
        /// </summary>
        public PaymentType(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Может ли этот тип использоваться для частичной оплаты
        /// </summary>
        public bool IsCombinable { get; set; }

        /// <summary>
        /// Тип типа оплаты
        /// </summary>
        public PaymentTypeKind Kind { get; set; }

        /// <summary>
        /// Участвует ли тип оплаты в работе системы
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Скрыт ли тип оплаты в UI Front.Net
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Можно ли печатать сдачу для данного типа оплаты
        /// </summary>
        public bool CanDisplayChange { get; set; }

        /// <summary>
        /// Тип скидки, отменяемой этим типом оплаты
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType DiscountType { get; set; }

        /// <summary>
        /// Можно ли произвести внешнюю обработку данного типа оплаты
        /// </summary>
        public bool CanBeExternalProcessed { get; set; }

        /// <summary>
        /// Нужно ли открывать ящик при нажатии кнопки оплаты
        /// </summary>
        public bool OpenCashDrawerOnPay { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// The formatter invokes this constructor through reflection. Every key read must have been
        /// written by GetObjectData, or GetValue throws.
        /// </summary>
        private PaymentType(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            // Kind is stored as its enum type. Adding, removing or renumbering members changes
            // what earlier serialized values mean.
            Kind = (PaymentTypeKind)info.GetValue("Kind", typeof(PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            // DiscountType is stored as a nested object and may be null. When it is set, its
            // runtime type must be serializable.
            DiscountType = (IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType)info.GetValue("DiscountType", typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
            OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before writing.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsCombinable", IsCombinable);
            info.AddValue("Kind", Kind);
            info.AddValue("IsEnabled", IsEnabled);
            info.AddValue("IsHidden", IsHidden);
            info.AddValue("CanDisplayChange", CanDisplayChange);
            // The discount type object itself is written, not its id. A non-serializable
            // implementation makes serialization of the whole payment type fail.
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("CanBeExternalProcessed", CanBeExternalProcessed);
            info.AddValue("OpenCashDrawerOnPay", OpenCashDrawerOnPay);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Forwards to the base Id for the IEntity view.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
