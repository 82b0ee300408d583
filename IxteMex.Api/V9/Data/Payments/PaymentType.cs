/*
 * Describes a payment type as a serializable entity: its name and kind, an optional discount type,
 * a list of compatible product categories, and flags for combining, cheque printing, discount
 * handling, visibility and the cash drawer. GetObjectData writes the Id and each property under
 * its own name. The private constructor reads the same names back and casts each to its property
 * type, passing the Id to the Entity base before the body runs.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Payments
{
    [Serializable]
    internal sealed class PaymentType : Entity, IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType, ISerializable, IEntity
    {
        /// <inheritdoc />
        public PaymentType(Guid id) : base(id)
        {
        }

        #region IPaymentType members

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public bool IsCombinable { get; set; }

        /// <inheritdoc />
        public bool PrintCheque { get; set; }

        /// <inheritdoc />
        public bool ProcessAsDiscount { get; set; }

        /// <inheritdoc />
        public bool FiscalizeAsDiscount { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentTypeKind Kind { get; set; }

        /// <inheritdoc />
        public bool IsEnabled { get; set; }

        /// <inheritdoc />
        public bool IsHidden { get; set; }

        /// <inheritdoc />
        public bool CanDisplayChange { get; set; }

        /// <inheritdoc />
        public IDiscountType DiscountType { get; set; }

        /// <inheritdoc />
        public bool CanBeExternalProcessed { get; set; }
        
        /// <inheritdoc />
        public bool OpenCashDrawerOnPay { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IProductCategory> CompatibleCategories { get; internal set; }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Deserialization entry used by the formatter. Every key must have been written or
        /// GetValue throws, so reading a new key here without also writing it in GetObjectData
        /// breaks every read.
        /// </summary>
        private PaymentType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            PrintCheque = (bool)info.GetValue("PrintCheque", typeof(bool));
            ProcessAsDiscount = (bool)info.GetValue("ProcessAsDiscount", typeof(bool));
            FiscalizeAsDiscount = (bool)info.GetValue("FiscalizeAsDiscount", typeof(bool));
            // The kind enum is restored from its boxed value by the cast.
            Kind = (IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentTypeKind)info.GetValue("Kind", typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            // The discount type is restored as the object that was written, or as null when none
            // was set.
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
            OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
            // The category list comes back as the concrete list object that was written, cast to
            // IReadOnlyList, and a null list stays null.
            CompatibleCategories = (IReadOnlyList<IProductCategory>)info.GetValue("CompatibleCategories", typeof(IReadOnlyList<IProductCategory>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throws before writing any key, so a null info never leaves a partial set of entries.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Names here and in the constructor must be identical. Values are found by name, so
            // order is free, but a name used twice makes AddValue throw.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsCombinable", IsCombinable);
            info.AddValue("PrintCheque", PrintCheque);
            info.AddValue("ProcessAsDiscount", ProcessAsDiscount);
            info.AddValue("FiscalizeAsDiscount", FiscalizeAsDiscount);
            info.AddValue("Kind", Kind);
            info.AddValue("IsEnabled", IsEnabled);
            info.AddValue("IsHidden", IsHidden);
            info.AddValue("CanDisplayChange", CanDisplayChange);
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("CanBeExternalProcessed", CanBeExternalProcessed);
            info.AddValue("OpenCashDrawerOnPay", OpenCashDrawerOnPay);
            // The list is written as its runtime type, and every category in it must be
            // serializable for the write to succeed.
            info.AddValue("CompatibleCategories", CompatibleCategories);
        }

        Guid IEntity.Id => Id;

        #endregion
    }
}
