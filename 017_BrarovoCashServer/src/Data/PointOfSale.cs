/*
 * Represents a point of sale on the cash server. ConvertFrom copies the name and default flag from
 * Brarovo.Data.PointOfSale and resolves its cash register, receipt printer and conception into
 * server entities through the deserialization context. ByCashRegister searches the not-deleted
 * points of sale for the one bound to a given register, and ConvertTo returns only the Id.
 */
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class PointOfSale : ServerEntity, IRmsAssignable<Brarovo.Data.PointOfSale>, IRmsCompatible<Brarovo.Data.PointOfSale>, IPointOfSale
    {
        /// <summary>
        /// A null register gives null; otherwise the first not-deleted point of sale whose register
        /// Id matches is returned, and a point of sale with no register never matches because of
        /// the null-conditional comparison.
        /// </summary>
        public static IPointOfSale ByCashRegister(ICashRegister cashRegister)
        {
            return cashRegister == null
                ? null
                : Services.ServerEntities.GetAllNotDeleted<IPointOfSale>(p => p.CashRegister?.Id == cashRegister.Id).FirstOrDefault();
        }

        private LocalizableString name;
        private CashRegister cashRegister;
        private bool isDefault;
        private IPrintingDevice receiptPrinter;
        private IConception conception;
        
        public string Name
        {
            get { return name.Value; }
        }

        public ICashRegister CashRegister
        {
            get { return cashRegister; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public IPrintingDevice ReceiptPrinter
        {
            get { return receiptPrinter.NotDeleted(); }
        }

        public IConception Conception
        {
            get { return conception; }
        }
        
        public void ConvertFrom(Brarovo.Data.PointOfSale source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            isDefault = source.IsDefault;
            cashRegister = cache.GetServerEntityForIfNotNull<CashRegister, Brarovo.Data.CashRegister>(source.CashRegister);
            // Resolved through PrintingAgentDevice.GetPrintingDeviceFor because the source printer
            // may be a plain printer or a cash register, and each maps to a different server
            // class.
            receiptPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.ReceiptPrinter, cache);
            conception = cache.GetServerEntityForIfNotNull<Conception, Brarovo.Data.Conception>(source.Conception);

        }

        Brarovo.Data.PointOfSale IRmsCompatible<Brarovo.Data.PointOfSale>.ConvertTo()
        {
            return new Brarovo.Data.PointOfSale {Id = Id}; // снэпшот используется только для обратного резолвинга
        }
    }
}
