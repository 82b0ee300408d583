using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Payment type paid on credit to a user of the given UserType.
    /// </summary>
    public interface ICreditPaymentType : IPaymentType, IServerEntity
    {
        /// <summary>
        /// Тип пользователя, который будет указываться при совершении оплаты.
        /// </summary>
        UserType UserType { get; }
        /// <summary>
        /// Иерархия выбора пользователей.
        /// </summary>
        bool AuthByCounteragent { get; }
        /// <summary>
        /// Иерархия выбора пользователей.
        /// </summary>
        bool AuthByEmployee { get; }
        /// <summary>
        /// В доставке, если способ оплаты является кредитным, то, нужно ли указывать бэккофисного контрагента
        /// </summary>
        bool UseInDeliveryForCounteragents { get; }
        /// <summary>
        /// Нужно ли переводить данный тип в CreditDocument
        /// </summary>
        bool IsGenerateSalesDocument { get; }
    }
}
