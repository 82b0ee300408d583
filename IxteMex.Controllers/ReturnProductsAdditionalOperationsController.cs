/*
 * Popup for the additional settings of a return-to-past order. Each of its four handlers shows a
 * chooser built from a list on the model, writes the choice into model.ReturnProductsModel and
 * closes the popup. Cancelling any chooser returns early, leaving the popup open and the settings
 * unchanged.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер окна дополнительных настроек заказа для операции возврат в прошлое
    /// </summary>
    sealed class ReturnProductsAdditionalOperationsController : PopupController
    {
        /// <summary>
        /// Supplies the lists to choose from and the ReturnProductsModel that receives each choice.
        /// </summary>
        private readonly IReturnProductsAdditionalOperationsModel model;
        public ReturnProductsAdditionalOperationsController(IPopup popup, IReturnProductsAdditionalOperationsModel model )
            : base(popup)
        {
            // The model is required, because every handler reads its lists and writes into its
            // ReturnProductsModel.
            if (model == null)
                throw new ArgumentNullException("model");

            this.model = model;

            Events.ReturnProductsChooseRestaurantSection += Events_ReturnProductsChooseRestaurantSection;
            Events.ReturnProductsChooseOrderType += Events_ReturnProductsChooseOrderType;
            Events.ReturnProductsChooseTaxationSystem += Events_ReturnProductsChooseTaxationSystem;
            Events.ReturnProductsChooseRemovalType += Events_ReturnProductsChooseRemovalType;
        }

        #region Обработка сигналов

        private void Events_ReturnProductsChooseRestaurantSection(object sender, RoutedEventArgs e)
        {
            // The sections are listed by name. The result is an optional value, and IsEmpty means
            // the chooser was cancelled.
            var restaurantSection = ViewManager.ShowChooserPopup(model.RestaurantSections,
                section => section.Name, IxteMex.Localization.Resources.PastOrdersLocalResources.ChooseRestaurantSectionTitle);
            if (restaurantSection.IsEmpty)
                return;

            // The chosen section is converted to a section model through ModelFactory before it is
            // stored.
            model.ReturnProductsModel.Section = ModelFactory.GetSection(restaurantSection.Value);

            ClosePopup();
        }

        private void Events_ReturnProductsChooseOrderType(object sender, RoutedEventArgs e)
        {
            var orderType = ViewManager.ShowOrderTypeSelectPopup(model.OrderTypes);
            // The order type result is nullable; no value means cancel.
            if (!orderType.HasValue)
                return;

            model.ReturnProductsModel.OrderType = orderType.Value;

            ClosePopup();
        }

        private void Events_ReturnProductsChooseTaxationSystem(object sender, RoutedEventArgs e)
        {
            // The taxation chooser signals cancel with null rather than with an empty optional.
            var taxationSystem = ViewManager.ChooseTaxationSystem(model.TaxationSystems);

            if (taxationSystem == null)
                return;

            model.ReturnProductsModel.TaxationSystem = taxationSystem;

            ClosePopup();

        }

        private void Events_ReturnProductsChooseRemovalType(object sender, RoutedEventArgs e)
        {
            // The removal types are listed by name and the chosen entity is stored as is, with no
            // conversion.
            var removalType = ViewManager.ShowChooserPopup(model.RemovalTypes,
               type => type.Name, IxteMex.Localization.Resources.OrderScreenLocalResources.RemovalTypeChooseWindowTitle);

            if (removalType.IsEmpty)
                return;

            model.ReturnProductsModel.RemovalType = removalType.Value;

            ClosePopup();
        }
        #endregion
    }
}
