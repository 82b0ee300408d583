/*
 * Mirrors an RMS order type. ConvertFrom reads the persisted fields and the localizable name,
 * converts the service type through BaseDiscountType.ConvertOrderServiceType, and reads the
 * default-for-service-type flag with GetValueOrFakeDefault. ConvertTo returns an RMS order type
 * that carries only the Id.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Common.Extensions;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    using RmsOrderType = Brarovo.Data.OrderType;

    [ServerRootEntity]
    public sealed class OrderType : ServerEntity, IRmsAssignable<RmsOrderType>, IRmsCompatible<RmsOrderType>, IOrderType {
        private LocalizableString name;
        private OrderServiceTypes orderServiceType;
        private bool defaultForServiceType;

        public string Name => name.Value;

        public OrderServiceTypes OrderServiceType => orderServiceType;

        // This fake default value required to support saving from old rmsclient (prior to SRV-23758)
        public bool DefaultForServiceType => defaultForServiceType;

        public void ConvertFrom(RmsOrderType source, IDeserializationContext cache) {
            ReadPersistedEntityFields(source);

            name = LocalizableString.FromLocalizableValue(source.Name);
            // The RMS service type is not copied directly; it is translated into the server's
            // OrderServiceTypes.
            orderServiceType = BaseDiscountType.ConvertOrderServiceType(source.OrderServiceType);
            defaultForServiceType = source.DefaultForServiceType.GetValueOrFakeDefault();
        }

        public RmsOrderType ConvertTo() {
            // Only the Id travels back; the other two constructor arguments are null.
            return new RmsOrderType(Id, null, null);
        }
    }
}
