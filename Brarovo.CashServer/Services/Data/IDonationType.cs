using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Тип пожертвования.
    /// </summary>
    public interface IDonationType : IServerEntity
    {
        /// <summary>
        /// Название.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Получить все возможные способы оплаты ассоциированные с данный типом пожертвования.
        /// </summary>
        IEnumerable<IPaymentType> GetAssociatedPaymentTypes(bool compatibleWithApi = false);

        /// <summary>
        /// Получить счет, который должен быть дебетован при проведении документа пожертвования, согласно способу оплаты <paramref name="paymentType"/>
        /// </summary>
        IAccount TryGetAccountFor(IPaymentType paymentType, bool compatibleWithApi = false);

        /// <summary>
        /// Ограничения на подразделения, в которых можно делать пожертвования.
        /// </summary>
        HashSet<Guid> DepartmentIds { get; }

        /// <summary>
        /// Типы заказов, для которых возможно пожертвование.
        /// </summary>
        OrderServiceTypes OrderServiceTypes { get; }

        /// <summary>
        /// Проверить, возможно ли совершить данное пожертвование для типов заказов в маске <paramref name="serviceTypes"/>.
        /// </summary>
        bool CanApplyFor(OrderServiceTypes serviceTypes);
    }
}
