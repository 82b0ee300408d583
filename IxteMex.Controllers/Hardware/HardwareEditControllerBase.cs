/*
 * Base popup controller for editing one device. On construction it subscribes to the change-model
 * and remove events, and its handlers act on the device item held in the model. Changing the model
 * shows a chooser of the models available for the current device's type. If the chosen model is a
 * sub cash register that prints through the edited device, the choice is refused. Otherwise it
 * raises a change-model event and closes the popup. Removing asks for confirmation, raises a
 * remove event, and closes the popup only if the device ended up marked deleted.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Model.Hardware;
using Events = IxteMex.Common.Ui.MvcFramework.Events;

namespace IxteMex.Controllers.Hardware
{
    /// <summary>
    /// Базовый контроллер редактирования устройств.
    /// </summary>
    internal abstract class HardwareEditControllerBase : PopupController
    {
        private readonly IDeviceItemModel model;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HardwareEditControllerBase"/>.
        /// </summary>
        /// <param name="model">Модель.</param>
        /// <param name="popup">Контроллер всплывающего окна, в котором работает данное представление.</param>
        protected HardwareEditControllerBase(IDeviceItemModel model, IPopup popup)
            : base(popup)
        {
            this.model = model;
            Events.HardwareChangeModelClick += EventsOnHardwareChangeModelClick;
            Events.HardwareDeviceRemoveClick += EventsOnHardwareDeviceDeleteClick;
        }

        #region События

        /// <summary>
        /// Обрабатывает запрос на смену модели устройства.
        /// </summary>
        private void EventsOnHardwareChangeModelClick(object? sender, RoutedEventArgs e)
        {
            // The list is built from the device type of the device being edited, so only models of
            // the same kind (cash register, printer or scales) are offered.
            var models = HardwareControllerExtensions.GetAvailableModels(model.DeviceItem.Device.GetDeviceType()).ToArray();
            var result = ViewManager.ShowChooserPopup(
                models,
                string.Empty);

            // No value means the chooser was dismissed, and the device stays as it is.
            if (!result.HasValue)
            {
                return;
            }

            //если пытаемся выбрать подчиненную кассу в качестве устройства
            //для Front-модели-касса
            var fiscalizationCashRegister = TryGetSubCashRegisterUsedLikePrinter(result.Value);
            // A non-null result is the cash register that would conflict. Its name is shown in the
            // error, and the model is not changed.
            if (fiscalizationCashRegister is not null)
            {
                MessageBox.ShowError(string.Format(HardwareSetupLocalResources.SubCashRegisterUsedLikePrinterErrorMessage, fiscalizationCashRegister.FriendlyName));
                return;
            }

            // Listeners get both the current device item and the chosen one, so they can replace
            // the first with the second.
            Events.OnHardwareChangeModel(this, new ChangeModelInfo(model.DeviceItem, result.Value));

            ClosePopup();
        }

        /// <summary>
        /// Пытается получить подчиненную кассу с привязкой к другой кассе, если пытаемся выделить ее на билетный принтер.
        /// </summary>
        /// <param name="newDeviceItem">Новое устройство.</param>
        /// <returns>Подчиненная касса или <c>null</c>.</returns>
        private ICashRegister? TryGetSubCashRegisterUsedLikePrinter(DeviceItem newDeviceItem)
        {
            if (newDeviceItem is null)
            {
                throw new ArgumentNullException(nameof(newDeviceItem));
            }

            // The conflict check applies only when the edited device uses the cash-register null
            // driver and the chosen model has a sub driver. Any other pair is allowed at once.
            if (!(model.DeviceItem.Device.Driver is ChequePrinterNullDriver)
                || !(newDeviceItem.Device.Driver is ICashServerDriverSub))
            {
                return null;
            }

            // Only cash registers that are not deleted and belong to this cash server's agent are
            // searched.
            var cashRegisters = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ICashRegister>(
                agentDevice => agentDevice.AgentId == ServiceFactory.Instance.Config.CashServerConfig.AgentId);

            foreach (var cashRegister in cashRegisters)
            {
                var subCashRegisterDriver = cashRegister.Driver as ICashServerDriverSub;
                // For example, if register A has a sub driver whose printing device has the same
                // Id as the edited device, A is returned and the switch is refused.
                if (subCashRegisterDriver is not null
                    && subCashRegisterDriver.PrintingDevice is ICashRegister printingDevice
                    && printingDevice.Id == model.DeviceItem.Device.Id)
                {
                    return cashRegister;
                }
            }

            return null;
        }

        /// <summary>
        /// Обрабатывает удаление устройства.
        /// </summary>
        private void EventsOnHardwareDeviceDeleteClick(object? sender, RoutedEventArgs e)
        {
            if (!ViewManager.MessageBox.ShowYesNo(
                    HardwareSetupLocalResources.DeviceControlRemoveConfirmation,
                    HardwareSetupLocalResources.DeviceControlRemoveConfirmationTitle))
            {
                return;
            }

            Events.OnHardwareDeviceRemove(this, model.DeviceItem);
            // Listeners of the remove event may leave the device in place. The popup closes only
            // once the device has actually been flagged as deleted.
            if (model.DeviceItem.Device.Deleted)
            {
                ClosePopup();
            }
        }

        #endregion
    }
}
