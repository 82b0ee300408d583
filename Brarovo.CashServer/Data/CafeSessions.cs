/*
 * Holds the per-cash-register summary used when the cafe session is closed: a status and a cheque
 * cashier for each register, the first and last registers with an open cash session, and a flag
 * for whether the final completeness check has run. The constructor passes the fixed InstanceId to
 * the base entity, so every instance shares one identity. The dictionary properties return the
 * backing dictionaries themselves, so callers add and update entries in this entity's state
 * directly.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList.CookingPlaceType;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data.Selection;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data.V3;
using Brarovo.Common.ServiceCommon;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Сводка по CafeSession для разных касс (используется при закрытии кафесессии)
    /// </summary>
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class CafeSessions : SynchronizedFrontEntity
    {
        /// <summary>
        /// Passed to the base constructor, so every CafeSessions object carries this same id rather
        /// than a generated one.
        /// </summary>
        public static readonly Guid InstanceId = new Guid("9FB33F3D-B5CA-4B70-93AA-D9FEE8A9093D");

        private ICashRegister firstCashRegister;
        private ICashRegister lastCashRegister;

        private bool lastVerificationHasBeen;

        /// <summary>
        /// Keyed by register, so each register has at most one status entry; writing an existing
        /// key through the indexer replaces its status.
        /// </summary>
        private ICloneableDictionary<ICashRegister, CafeSessionStatus> cafeSessionsWithStatus
           = new CloneSafeSynchronizedDictionary<ICashRegister, CafeSessionStatus>();

        /// <summary>
        /// Same keying as the status dictionary, holding the cashier recorded for each register.
        /// </summary>
        private ICloneableDictionary<ICashRegister, ChequeCashier> cafeSessionsWithCashier
           = new CloneSafeSynchronizedDictionary<ICashRegister, ChequeCashier>();

        public CafeSessions() : base(InstanceId)
        {
        }

        public IDictionary<ICashRegister, CafeSessionStatus> CafeSessionsWithStatus
        {
            get { return cafeSessionsWithStatus; }
        }

        public IDictionary<ICashRegister, ChequeCashier> CafeSessionsWithCashier
        {
            get { return cafeSessionsWithCashier; }
        }

        /// <summary>
        /// Первая касса с открытой кассовой сессией
        /// </summary>
        public ICashRegister FirstCashRegister
        {
            get { return firstCashRegister; }
            set { firstCashRegister = value; }
        }

        /// <summary>
        /// Последняя касса с открытой кассовой сессией
        /// </summary>        
        public ICashRegister LastCashRegister
        {
            get { return lastCashRegister; }
            set { lastCashRegister = value; }
        }

        /// <summary>
        /// Была ли проверка полноты закрытия кафесессии для всех касс
        /// </summary>
        public bool LastVerificationHasBeen
        {
            get { return lastVerificationHasBeen; }
            set { lastVerificationHasBeen = value; }
        }
    }
}
