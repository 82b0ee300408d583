using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Посылает комманду на ККТ.
    /// </summary>
    public sealed class DirectIoTask : CashRegisterTask
    {
        /// <summary>
        /// Parameterless constructor for the serializer; it leaves all fields at their defaults.
        /// </summary>
        private DirectIoTask()
        {
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ, которой будет послана команда.</param>
        /// <param name="cashier">Кассир, выполнивший операцию.</param>
        /// <param name="command">Команда.</param>
        [Obsolete("Kept for compatibility with API V8 and earlier.")]
        public DirectIoTask(
            Guid deviceId,
            IUser cashier,
            CommandExecute command)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            // A null cashier becomes an empty name, an empty Guid and an empty taxpayer id, so
            // these fields are never null.
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            // Command is assigned first, because setting it afterwards would overwrite the command
            // name with null.
            Command = command; /* don't set CommandCode before since it will overwrite command name with null */
            CommandCode = command.Name;
            Parameters = command.Parameters;
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="deviceId">ID ККТ, которой будет послана команда.</param>
        /// <param name="cashier">Кассир, выполнивший операцию.</param>
        /// <param name="commandCode">Код команды.</param>
        /// <param name="parameters">Параметры команды.</param>
        public DirectIoTask(
            Guid deviceId,
            IUser cashier,
            string commandCode,
            Dictionary<string, string> parameters)
            : base(
                isSuccess: true,
                id: Guid.NewGuid(),
                deviceId: deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            CommandCode = commandCode;
            // A null dictionary leaves Parameters null, not an empty list.
            Parameters = parameters?.Select(keyValuePair => new ParameterExecute(keyValuePair.Key, keyValuePair.Value)).ToList();
#pragma warning disable CS0612 // Type or member is obsolete
            /*
             * Поле оставлено для совместимости с форматом схемы.
             * Для полей данного типа нет возможности не присваивать элемент Command
             */
            Command = new CommandExecute(commandCode) { Parameters = Parameters };
#pragma warning restore CS0612 // Type or member is obsolete
        }

        /// <summary>
        /// Marked Transient and obsolete, so the current format carries CommandCode and Parameters
        /// instead.
        /// </summary>
        [Obsolete("Kept for compatibility with API V8 and earlier")]
        [Transient]
        public CommandExecute Command { get; private set; }
        public string CommandCode { get; private set; }
        public List<ParameterExecute> Parameters { get; private set; }
    }
}
