using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Order payment made on credit, tied to a counteragent user.
    /// </summary>
    public interface ICreditPaymentTransaction : IOrderPaymentTransaction
    {
        /// <summary>
        /// Абстрактный контрагент, который был указан при оплате (IUser, который может быть IKitchen или ICourier)
        /// </summary>
        IUser Counteragent { get; }
    }
}
