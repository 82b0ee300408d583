extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Concurrent;
using log4net;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.DataConversion;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V5.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.UI;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// Обработчик запросов к бизнес-слою системы RBrarovo.Front.Main
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IOperationService, IDisposable
    {
        #region Конструктор и функция времени жизни удалённого объекта

        /// <summary>
        /// Логгер
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();

        #endregion
    }
}
