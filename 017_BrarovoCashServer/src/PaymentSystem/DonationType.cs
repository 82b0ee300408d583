/*
 * Holds a tip type loaded from its persisted data: ConvertFrom fills the name, order service
 * types, per-payment-type infos and allowed department ids. CanApplyFor checks service types
 * against the loaded flags. GetAssociatedPaymentTypes and TryGetAccountFor both read the same info
 * list, so both skip deleted payment types and, unless compatibleWithApi is true, infos not
 * visible on the front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Data_DonationType = Brarovo.Data.TipsType;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Тип чаевых, которые можно принять на кассе
    /// </summary>
    [ServerRootEntity]
    public sealed class DonationType : ServerEntity, IRmsAssignable<Data_DonationType>, IDonationType
    {
        private LocalizableString name;
        public string Name => name.Value;

        public OrderServiceTypes OrderServiceTypes { get; private set; }

        public bool CanApplyFor(OrderServiceTypes serviceTypes)
        {
            // Enum.HasFlag is true only when every bit of serviceTypes is also set here, so a
            // combined argument needs all its flags, and a zero argument always passes.
            return OrderServiceTypes.HasFlag(serviceTypes);
        }

        public IEnumerable<IPaymentType> GetAssociatedPaymentTypes(bool compatibleWithApi = false)
        {
            return donationPaymentInfos
                .Where(info =>
                    (compatibleWithApi || info.VisibleOnFront) &&
                    !info.PaymentType.Deleted)
                .Select(i => i.PaymentType);
        }

        public IAccount TryGetAccountFor(IPaymentType paymentType, bool compatibleWithApi = false)
        {
            if (paymentType.Deleted)
                return null;
            
            // SingleOrDefault throws if two matching infos hold the same payment type instance; no
            // match gives null and so a null account.
            var info = donationPaymentInfos.SingleOrDefault(info =>
                (compatibleWithApi || info.VisibleOnFront) &&
                ReferenceEquals(info.PaymentType, paymentType));

            return info?.Account;
        }

        public HashSet<Guid> DepartmentIds { get; private set; }

        private IReadOnlyList<DonationPaymentInfo> donationPaymentInfos = Array.Empty<DonationPaymentInfo>();

        public void ConvertFrom(Data_DonationType source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            
            name = LocalizableString.FromLocalizableValue(source.Name);
            OrderServiceTypes = BaseDiscountType.ConvertOrderServiceTypes(source.OrderServiceTypes);
            // Deleted source infos are dropped here, so the list never holds them.
            donationPaymentInfos = source.TipsPaymentInfos
                .Where(info => !info.Deleted)
                .Select(info => new DonationPaymentInfo(info, cache))
                .ToList();

            // Null, not empty, when the source has no allowed departments list.
            DepartmentIds = source.AllowedDepartments?.Select(d => d.Id).ToHashSetImplicit(GuidComparer.Default);
        }
    }
}
