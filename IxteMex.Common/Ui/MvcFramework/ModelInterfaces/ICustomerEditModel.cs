using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICustomerEditModel : ICustomerWithDiscountInfoModel, ICustomerBaseInfoModel, IDisposable
    {
        void Save();

        /// <summary>
        /// Marks the customer as changed without editing any field.
        /// </summary>
        void Touch();
        // НЕ ИСПОЛЬЗУЙТЕ! ТОЛЬКО ДЛЯ ПРОСМОТРА!!! СВЯЗАННО ТОЛЬКО С ДИАЛОГОМ СОХРАНЕНИЯ И СКИДОК
        bool HasChanges { get; set; }

        /// <summary>
        /// Read-only here, unlike the settable dates in the additional info model.
        /// </summary>
        DateTime? CreationDate { get; }

        DateTime? LastOrderDate { get; }
    }
}
