using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// The cash server's own printing on its devices (IxteMex.Api.PrintManager is the plug-ins'
    /// entry, whose instance calls this one). A document goes to the print queue of the device
    /// that prints it; a document for a device that cannot print is written to the log instead.
    /// </summary>
    public static class PrintManager
    {
        private static readonly FilePrintQueue FileQueue = new FilePrintQueue();

        private static readonly ConcurrentDictionary<Guid, PrintQueue> Queues = new ConcurrentDictionary<Guid, PrintQueue>();

        /// <summary>
        /// A device keeps its print queue while its entity stays as it is: a changed or deleted
        /// device gets a new queue, on its new driver and settings, for its next document.
        /// Disposing the result ends the watch.
        /// </summary>
        public static IDisposable SubscribeForObjectChangedEvents()
        {
            return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IAgentDevice>()
                .Subscribe(e => Queues.TryRemove(e.Entity.Id, out _));
        }

        /// <summary>
        /// Waits for the device to print; the result is the device's answer.
        /// </summary>
        public static Task<AgentPostResult> PrintDocument(IPrintingDevice printingDevice, XElement document)
        {
            if (printingDevice == null)
            {
                throw new ArgumentNullException(nameof(printingDevice));
            }

            return Print(printingDevice, document, true);
        }

        /// <summary>
        /// A register of the cash server's own driver has no printer of its own: its receipts go
        /// to the printing device it is bound to.
        /// </summary>
        public static Task<AgentPostResult[]> PrintReceiptCheque(ICashRegister cashRegister, XElement chequeMarkup, bool waitForCompletion = false)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            IAgentDevice device = cashRegister.Driver is CashServerDriverSub serverDriver ? serverDriver.PrintingDevice : cashRegister;
            return Print(device, chequeMarkup, waitForCompletion)
                .ContinueWith(t => new[] { t.Result }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private static Task<AgentPostResult> Print(IAgentDevice device, XElement document, bool waitForCompletion)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (device == null || !PrintHelper.DeviceCanPrint(device.Driver as PrinterDriver))
            {
                var warning = device == null
                    ? "No printing device is set, the document is not printed:"
                    : $"Device \"{device.FriendlyName}\" ({device.Id}) cannot print, the document is not printed:";
                return FileQueue.PrintInvalidPrintTask(warning + Environment.NewLine, document);
            }

            return Queues.GetOrAdd(device.Id, _ => new PrintQueue(device)).AddDocument(document, waitForCompletion);
        }
    }
}
