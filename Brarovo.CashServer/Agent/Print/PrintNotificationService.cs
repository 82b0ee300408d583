/*
 * Keeps a process-wide array of external print processors and lets each one see the document and
 * device before printing. Registration copies the array into a new one a slot longer under a lock
 * and then swaps the reference.
 */
using System;
using System.Xml;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Plugins;

namespace Brarovo.CashServer.Agent.Print
{
    public static class PrintNotificationService
    {
        public static void RegisterExternalPrintProcessor(IExternalPrintProcessor processor)
        {
            if (processor == null)
            {
                throw new ArgumentNullException(nameof(processor));
            }

            lock (Gate)
            {
                var processorCollection = new IExternalPrintProcessor[externalProcessors.Length + 1];
                externalProcessors.CopyTo(processorCollection, 0);
                processorCollection[processorCollection.Length - 1] = processor;
                externalProcessors = processorCollection;
            }
        }
        public static void BeforeDoPrint(this PrintingAgentDevice device, XmlDocument document)
        {
            // Iterates without locking over whichever array was current when read; processors run
            // in registration order.
            foreach (var processor in externalProcessors)
            {
                processor.BeforePrint(device, document);
            }
        }


        private static readonly object Gate = new object();

        private static IExternalPrintProcessor[] externalProcessors = Array.Empty<IExternalPrintProcessor>();
    }
}
