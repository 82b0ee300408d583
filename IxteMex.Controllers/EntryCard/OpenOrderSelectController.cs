/*
 * Lets the user pick one of several open orders in a popup. When an open-order-selected event
 * arrives, the chosen order is written to the model's Result and the popup closes. The caller then
 * reads the selection from the model.
 */
#nullable enable
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using System;

namespace IxteMex.Controllers.EntryCard
{
    /// <summary>
    /// Контроллер выбора открытого заказа.
    /// </summary>
    internal sealed class OpenOrderSelectController : PopupController
    {
        private readonly IOpenOrderSelectModel openOrderSelectModel;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="openOrderSelectModel">Модель выбора открытого заказа</param>
        /// <param name="popup">Визуал представления</param>
        public OpenOrderSelectController(IOpenOrderSelectModel openOrderSelectModel, IPopup popup)
            : base(popup)
        {
            if (openOrderSelectModel == null)
                throw new ArgumentNullException(nameof(openOrderSelectModel));

            this.openOrderSelectModel = openOrderSelectModel;

            Events.OpenOrderSelected += Events_OpenOrderSelected;
        }

        #region Обработка событий

        private void Events_OpenOrderSelected(object? sender, ModelEventArgs<IOpenedOrderInfoModel> e)
        {
            // Result is set before closing so it is already in place for whoever reads the model
            // once the popup is gone.
            openOrderSelectModel.Result = e.Model;
            ClosePopup();
        }

        #endregion
    }
}
