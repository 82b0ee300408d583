using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Задача на получение статуса ККТ
    /// </summary>
    public sealed class GetCashRegisterStatusTask : CashRegisterTask
    {
        /// <summary>
        /// Список полей статуса, которые необходимо получать из ККТ.
        /// Если список пустой, то получаются все возможные поля.
        /// </summary>
        public IReadOnlyCollection<CashRegisterStatusField> StatusFields { get; private set; } = new CashRegisterStatusField[0];

        /// <summary>
        /// .ctor.
        /// </summary>
        /// <param name="deviceId">Идентификатор ККТ</param>
        /// <param name="cashier">Кассир</param>
        /// <param name="statusFields">Список полей статуса, которые необходимо получать из ККТ</param>
        public GetCashRegisterStatusTask(Guid deviceId, IUser cashier, IReadOnlyCollection<CashRegisterStatusField> statusFields)
            : base(true, Guid.NewGuid(), deviceId)
        {
            // Null is rejected; an empty collection is the way to request every status field.
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;

            // The caller's collection is stored as given, not copied.
            StatusFields = statusFields;
        }

        private GetCashRegisterStatusTask()
        {
        }
    }
}
