/*
 * Forwards EGAIS document reads and mark-confirmation saves from this cash server to a remote
 * front service, waiting on each call with CallSync. Lock and ReleaseLock are a pair: Lock marks a
 * confirmation UPDATING and stamps it with the local terminal, and ReleaseLock undoes that only
 * while the status is still UPDATING. Both persist through SaveOrUpdateMarkConfirm. Both refuse to
 * run while CurrentInvoice holds a value.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Api;
using Brarovo.Framework.Attributes.JetBrains;
using CashServerTerminal = Brarovo.CashServer.Data.Terminal;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Net.Http;

namespace Brarovo.CashServer.Services.Egais
{
    internal sealed class EgaisFrontDocumentsService : ServiceBase, IEgaisFrontDocumentsService
    {
        /// <summary>
        /// Used only to read LocalTerminal, which Lock records as the holder of the lock.
        /// </summary>
        private readonly ILocalDevicesService delegateService;
        private readonly IServiceClientFactory serviceClientFactory;

        public EgaisFrontDocumentsService(ILocalDevicesService localDevicesService, IServiceClientFactory serviceClientFactory,
                                          IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            delegateService = localDevicesService;
            this.serviceClientFactory = serviceClientFactory;
        }

        /// <summary>
        /// Lock and ReleaseLock throw InvalidOperationException while this is non-null, so it must
        /// be cleared before either is called.
        /// </summary>
        public Guid? CurrentInvoice { get; set; }

        public DocumentValidationResult Lock(EgaisMarkConfirm markConfirm)
        {
            if(markConfirm == null)
                throw new ArgumentNullException("markConfirm");

            if (CurrentInvoice != null)
                throw new InvalidOperationException();

            // The status and terminal are changed on the caller's object before saving, so the
            // caller keeps the changed state even if the save result reports a validation problem.
            markConfirm.MarkStatus = EgaisMarkConfirmStatus.UPDATING;
            markConfirm.LockedByTerminal = delegateService.LocalTerminal.ConvertTo();
            Log.DebugFormat("Lock on incoming invoice {0}.", markConfirm.EgaisInvoiceId);
            return SaveOrUpdateMarkConfirm(markConfirm);
        }


        /// <summary>
        /// A confirmation in any status other than UPDATING is left unchanged and is not saved, so
        /// calling this twice sends only one save.
        /// </summary>
        public void ReleaseLock(EgaisMarkConfirm markConfirm)
        {
            if (markConfirm == null)
                throw new ArgumentNullException("markConfirm");

            if (CurrentInvoice != null)
                throw new InvalidOperationException();

            if (markConfirm.MarkStatus == EgaisMarkConfirmStatus.UPDATING)
            {
                markConfirm.MarkStatus = EgaisMarkConfirmStatus.PENDING;
                markConfirm.LockedByTerminal = null;
                Log.DebugFormat("Release lock on incoming invoice {0}.", markConfirm.EgaisInvoiceId);
                SaveOrUpdateMarkConfirm(markConfirm);
            }
        }

        public IList<EgaisAbstractDocument> GetEgaisDocuments(ICollection<string> connections)
        {
	        if (connections == null)
		        throw new ArgumentNullException(nameof(connections));
            
            return serviceClientFactory
                .EgaisDocumentsFrontService
                .GetEgaisDocumentsForFront(connections)
                .CallSync(GetEntitiesCache());
        }

        /// <summary>
        /// Returns a collection rather than a single document; the front service decides how many
        /// documents match the type and id.
        /// </summary>
        public ICollection<EgaisAbstractDocument> GetEgaisDocumentById(Guid id, EgaisDocumentTypes egaisDocumentType)
        {
            return serviceClientFactory
                .EgaisDocumentsFrontService
                .GetEgaisDocumentForFront(egaisDocumentType, id)
                .CallSync(GetEntitiesCache());
        }

        public DocumentValidationResult SaveOrUpdateMarkConfirm(EgaisMarkConfirm egaisMarkConfirm)
        {
            if (egaisMarkConfirm == null)
                throw new ArgumentNullException(nameof(egaisMarkConfirm));

            return serviceClientFactory
                .EgaisDocumentsFrontService
                .SaveOrUpdateEgaisMarkConfirmFromFront(egaisMarkConfirm)
                .CallSync(GetEntitiesCache());
        }

        /// <summary>
        /// A new context is built for each call, so no deserialized entities are shared between
        /// calls.
        /// </summary>
        private static IDeserializationContext GetEntitiesCache() =>
            new DeserializationContext();
    }
}
