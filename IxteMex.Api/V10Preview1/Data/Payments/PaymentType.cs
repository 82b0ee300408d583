/*
 * Describes one payment type: its name, kind, whether it combines with others, prints a cheque, is
 * processed or fiscalized as a discount, is enabled or hidden, shows change, can be processed
 * externally or opens the cash drawer, plus its discount type and the product categories it is
 * compatible with. Values are set through the public constructor and setters, except
 * CompatibleCategories, whose setter is internal. GetObjectData writes the Id and thirteen
 * properties under string keys that the private constructor reads back, so both sides must keep
 * the same fourteen keys.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Data.Payments
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class PaymentType : IxteMex.Api.Data.Entity, IPaymentType, ISerializable
    {
        public PaymentType(Guid id) : base(id){}

        public string Name { get; set; }
        public bool IsCombinable { get; set; }
        public bool PrintCheque { get; set; }
        public bool ProcessAsDiscount { get; set; }
        public bool FiscalizeAsDiscount { get; set; }
        public PaymentTypeKind Kind { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsHidden { get; set; }
        public bool CanDisplayChange { get; set; }
        public IDiscountType DiscountType { get; set; }
        public bool CanBeExternalProcessed { get; set; }
        public bool OpenCashDrawerOnPay { get; set; }
        /// <summary>
        /// Only code in this assembly, such as the deserializing constructor, can replace the list;
        /// callers outside see it read-only.
        /// </summary>
        public IReadOnlyList<IProductCategory> CompatibleCategories { get; internal set; }

        #region Serialization

        /// <summary>
        /// The base call reads "Id" first; Kind comes back as the boxed enum value that was
        /// written.
        /// </summary>
        private PaymentType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            PrintCheque = (bool)info.GetValue("PrintCheque", typeof(bool));
            ProcessAsDiscount = (bool)info.GetValue("ProcessAsDiscount", typeof(bool));
            FiscalizeAsDiscount = (bool)info.GetValue("FiscalizeAsDiscount", typeof(bool));
            Kind = (PaymentTypeKind)info.GetValue("Kind", typeof(PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
            OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
            // The cast accepts whatever serializable list type was stored, as long as it
            // implements IReadOnlyList of IProductCategory.
            CompatibleCategories = (IReadOnlyList<IProductCategory>)info.GetValue("CompatibleCategories", typeof(IReadOnlyList<IProductCategory>));
        }
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throws ArgumentNullException on a null info before any entry is added.
            if(info == null) throw new ArgumentNullException("info");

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
            info.AddValue("CompatibleCategories", CompatibleCategories);
        }

        #endregion

        /// <summary>
        /// Forwards IEntity.Id to the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
        
    }
}
