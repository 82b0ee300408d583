/*
 * Holds two maps from terminals to printing devices, one for bill printers and one for reserve
 * printers. Both are built once in a constructor and exposed only as read-only dictionaries. The
 * conversion constructor turns each Brarovo.Data binding into server objects through the
 * deserialization context. Terminals are resolved by GetTerminalFor and devices by
 * PrintingAgentDevice.GetPrintingDeviceFor.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PrintTemplates;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Настрйоки, связанные с терминалами (способами вывода печати и т.п.).
    /// </summary>
    public sealed class TerminalsSettings : ITerminalsSettings
    {
        private readonly Dictionary<ITerminal, IPrintingDevice> billPrintersBindings;

        private readonly Dictionary<ITerminal, IPrintingDevice> reservePrintersBindings;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public TerminalsSettings()
        {
            billPrintersBindings = new Dictionary<ITerminal, IPrintingDevice>();
            reservePrintersBindings = new Dictionary<ITerminal, IPrintingDevice>();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="settings">Настройки для инициализации.</param>
        /// <param name="cache">кэш</param>
        public TerminalsSettings(Brarovo.Data.TerminalsSettings settings, IDeserializationContext cache)
        {
            // A null settings object gives two empty maps. Otherwise ToDictionary throws if two
            // source keys resolve to the same terminal, or if a key resolves to null.
            billPrintersBindings = settings == null ? new Dictionary<ITerminal, IPrintingDevice>() : 
                settings.BillPrintersBindings.ToDictionary(pair => GetTerminalFor(pair.Key, cache), pair => PrintingAgentDevice.GetPrintingDeviceFor(pair.Value, cache));
            reservePrintersBindings = settings == null ? new Dictionary<ITerminal, IPrintingDevice>() :
                settings.ReservePrintersBindings.ToDictionary(pair => GetTerminalFor(pair.Key, cache), pair => PrintingAgentDevice.GetPrintingDeviceFor(pair.Value, cache));
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<ITerminal, IPrintingDevice> BillPrintersBindings => billPrintersBindings;

        /// <inheritdoc />
        public IReadOnlyDictionary<ITerminal, IPrintingDevice> ReservePrintersBindings => reservePrintersBindings;

        /// <summary>
        /// Serves as the key selector for both maps, so bill and reserve bindings resolve terminals
        /// in the same way.
        /// </summary>
        private static ITerminal GetTerminalFor(Brarovo.Data.Terminal terminal, IDeserializationContext cache)
        {
            return cache.GetServerEntityForIfNotNull<Terminal, Brarovo.Data.Terminal>(terminal);
        }
    }
}
