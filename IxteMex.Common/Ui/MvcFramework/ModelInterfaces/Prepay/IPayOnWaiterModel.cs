using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    /// <summary>
    /// Prepay model for paying through the waiter; it only adds an info text.
    /// </summary>
    public interface IPayOnWaiterModel : IPrepayModelBase
    {
        /// <summary>
        /// Информация о предоплате
        /// </summary>
        String InfoText { get; }
    }
}
