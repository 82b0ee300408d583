/*
 * Describes a payment type entity: its name, a kind, a linked discount type, the product
 * categories it works with and a set of independent flags on combining, printing, discount
 * handling, visibility and cash drawer use. GetObjectData writes fourteen name-keyed values, Id
 * first, and the private constructor reads them back, passing Id to the base constructor. The
 * compatible category list can be replaced only from inside the assembly. Every flag is stored
 * separately, and none of their combinations is checked here.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Data.Payments
{
	[Serializable]
    sealed class PaymentType : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Payments.IPaymentType
    {
        public PaymentType(Guid id) : base(id) { }
        
        public string Name { get; set; }

        public bool IsCombinable { get; set; }

        public bool PrintCheque { get; set; }

        /// <summary>
        /// ProcessAsDiscount and FiscalizeAsDiscount are separate flags; setting one does not
        /// change the other.
        /// </summary>
        public bool ProcessAsDiscount { get; set; }

        public bool FiscalizeAsDiscount { get; set; }

        public IxteMex.Api.Data.Payments.PaymentTypeKind Kind { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsHidden { get ; set ; }

        public bool CanDisplayChange { get; set; }

        /// <summary>
        /// An interface reference serialized as a nested object; null round-trips as null.
        /// </summary>
        public IxteMex.Api.Data.Orders.IDiscountType DiscountType { get; set; }

        public bool CanBeExternalProcessed { get; set; }

        public bool OpenCashDrawerOnPay { get; set; }

        /// <summary>
        /// Internal setter keeps outside callers from swapping the list. It is null until assigned,
        /// and serialization writes the held list with every category in it.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Assortment.IProductCategory> CompatibleCategories { get; internal set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Reads fourteen keys by name, Id in the base call. GetValue throws on an absent key, so a
        /// stream lacking, say, "OpenCashDrawerOnPay" cannot be read.
        /// </summary>
        private PaymentType(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            PrintCheque = (bool)info.GetValue("PrintCheque", typeof(bool));
            ProcessAsDiscount = (bool)info.GetValue("ProcessAsDiscount", typeof(bool));
            FiscalizeAsDiscount = (bool)info.GetValue("FiscalizeAsDiscount", typeof(bool));
            Kind = (IxteMex.Api.Data.Payments.PaymentTypeKind)info.GetValue("Kind", typeof(IxteMex.Api.Data.Payments.PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            DiscountType = (IxteMex.Api.Data.Orders.IDiscountType)info.GetValue("DiscountType", typeof(IxteMex.Api.Data.Orders.IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
            OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
            CompatibleCategories = (IReadOnlyList<IxteMex.Api.Data.Assortment.IProductCategory>)info.GetValue("CompatibleCategories", typeof(IReadOnlyList<IxteMex.Api.Data.Assortment.IProductCategory>));
        }

        /// <summary>
        /// LinkDemand requires the SerializationFormatter permission of the immediate caller.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Throws ArgumentNullException for a null info before any value is written.
            if (info == null) throw new System.ArgumentNullException("info");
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

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
