/*
 * Describes a donation type: its name, the order service types it applies to, and the payment
 * types it accepts. PaymentTypes can only be replaced from inside the assembly, while the other
 * properties are publicly settable. Serialization goes through two members. GetObjectData writes
 * Id, Name, OrderServiceTypes and PaymentTypes by key. The private constructor reads those keys
 * back and passes Id to the base constructor.
 */
extern alias IxteMexApiV7;
#region using

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Payments
{
    /// <summary>
    /// Тип пожертвования
    /// </summary>
    [Serializable]
    internal sealed class DonationType : Api.Data.Entity, IDonationType, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// PaymentTypes stays null after this constructor until internal code assigns a list.
        /// </summary>
        public DonationType(Guid id) :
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
        /// Типы обслуживания заказов, для которых допустим данный тип пожертвования
        /// </summary>
        public OrderServiceTypes OrderServiceTypes { get; set; }

        /// <summary>
        /// Список типов оплат, допустимых для данного типа пожертвования
        /// </summary>
        public IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType> PaymentTypes { get; internal set; }

        #endregion

        #region ISerializable Implementation

        private DonationType(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            OrderServiceTypes = (OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(OrderServiceTypes));
            // The list is restored as whatever object was serialized, so a null list comes back as
            // null, not as an empty list.
            PaymentTypes = (IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType>)info.GetValue("PaymentTypes", typeof(IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType>));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceTypes", OrderServiceTypes);
            // The list is written as a single object, so the list instance and every payment type
            // in it must be serializable.
            info.AddValue("PaymentTypes", PaymentTypes);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Forwards to the inherited Id for callers that hold the V7 IEntity interface.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
