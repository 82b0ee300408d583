/*
 * Holds a donation type converted from a TipsType record: its name, its allowed order service
 * types and departments, and the payment types, with their accounts, that can accept the donation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.ServerExtensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    [ServerRootEntity]
    public sealed class DonationType : ServerEntity, IRmsAssignable<TipsType>, IDonationType
    {
        /// <summary>
        /// Empty until ConvertFrom runs, so lookups made before that find no payment types and no
        /// accounts.
        /// </summary>
        private IReadOnlyList<DonationPaymentInfo> donationPaymentInfos = Array.Empty<DonationPaymentInfo>();

        private LocalizableString name;
        public string Name => name.Value;

        public OrderServiceTypes OrderServiceTypes { get; private set; }
        /// <summary>
        /// HasFlag requires every flag in serviceTypes to be set: with OrderServiceTypes A|B, A
        /// returns true, A|C returns false, and an empty value always returns true.
        /// </summary>
        public bool CanApplyFor(OrderServiceTypes serviceTypes) => OrderServiceTypes.HasFlag(serviceTypes);

        public IEnumerable<IPaymentType> GetAssociatedPaymentTypes(bool compatibleWithApi = false) =>
            donationPaymentInfos
                .Where(info => (compatibleWithApi || info.VisibleOnFront) && !info.PaymentType.Deleted)
                .Select(i => i.PaymentType);

        public IAccount TryGetAccountFor(IPaymentType paymentType, bool compatibleWithApi = false)
        {
            // A deleted payment type yields null; otherwise entries match by reference, and more
            // than one match makes SingleOrDefault throw. compatibleWithApi lets entries hidden on
            // the front match too.
            return paymentType.Deleted ? null : donationPaymentInfos
                .SingleOrDefault(info => (compatibleWithApi || info.VisibleOnFront) && ReferenceEquals(info.PaymentType, paymentType))
                ?.Account;
        }

        public HashSet<Guid> DepartmentIds { get; private set; }

        public void ConvertFrom(TipsType source, IDeserializationContext cache)
        {
            this.ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            OrderServiceTypes = BaseDiscountType.ConvertOrderServiceTypes(source.OrderServiceTypes);
            // Deleted entries in the source are dropped here, so they never reach the lookups
            // above.
            donationPaymentInfos = source.TipsPaymentInfos
                .Where(info => !info.Deleted)
                .Select(info => new DonationPaymentInfo(info, cache)).ToList();
            // Stays null when the source has no AllowedDepartments list.
            DepartmentIds = source.AllowedDepartments?.Select(d => d.Id).ToHashSetImplicit(GuidComparer.Default);
        }
    }
}
