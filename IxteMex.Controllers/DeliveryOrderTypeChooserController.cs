/*
 * Connects four UI events to the delivery order type chooser model. The constructor subscribes the
 * handlers, and each handler forwards its event to one model operation. The filter-item handler is
 * the exception: it first flips the clicked item's selection and then asks the model to
 * recalculate its buttons.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class DeliveryOrderTypeChooserController : Core.Controller, IDeliveryOrderTypeChooserController
    {
        private readonly IDeliveryOrderTypeChooserModel model;

        public DeliveryOrderTypeChooserController(IDeliveryOrderTypeChooserModel model)
        {
            this.model = model;
            Events.ShowAllCourierDeliveries += Events_ShowAllCourierDeliveries;
            Events.ShowAllSelfServiceDeliveries += Events_ShowAllSelfServiceDeliveries;
            Events.ResetAllDeliveriesOrderTypes += Events_ResetAllDeliveriesOrderTypes;
            Events.DeliveryOrderTypeInFilterSelected += Events_DeliveryOrderTypeInFilterSelected;
        }

        private void Events_ShowAllCourierDeliveries(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            this.model.ChangeShowAllCourierDeliveries();
        }

        private void Events_ShowAllSelfServiceDeliveries(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            this.model.ChangeShowAllSelfServiceDeliveries();
        }

        private void Events_DeliveryOrderTypeInFilterSelected(object sender, ModelEventArgs<IDeliveryOrderTypeItemChooserModel> modelEventArgs)
        {
            // The toggle is applied to the item itself before RecalculateButtons. This way the
            // model sees the new selection when it recomputes, and swapping the two lines would
            // recompute from the old state.
            modelEventArgs.Model.Selected = !modelEventArgs.Model.Selected;
            this.model.RecalculateButtons();
        }

        private void Events_ResetAllDeliveriesOrderTypes(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            this.model.ResetAll();
        }
    }
}
