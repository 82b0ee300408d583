using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель для интерфейса создания/редактирования гостя
    /// </summary>
    public interface ICustomerEditModel : ICustomerWithDiscountInfoModel, ICustomerBaseInfoModel, IDisposable
    {
        /// <summary>
        /// Saves the guest being edited.
        /// </summary>
        void Save();

        /// <summary>
        /// Устанавливает флаг обновления заказа
        /// </summary>
        void Touch();

        bool HasChanges { get; set; }
        DateTime? CreationDate { get; }
        DateTime? LastOrderDate { get; }
    }
}
