/*
 * Settings model holding the delivery timer mode and a list of order service types offered for
 * selection. The constructor copies the timer mode from the cash server config. It then builds one
 * item per distinct service type found among the available order types, with the enum value as Key
 * and the localized friendly name as Title. SelectedServiceType is not set here.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Deliveries
{
	internal class DeliverySettingsModel : DisposableModelBase<DeliverySettingsModel>, IDeliverySettingsModel
	{
		public static readonly DependencyProperty DeliveryTimerModeProperty =
			Register( (DeliverySettingsModel o) => o.DeliveryTimerMode );

		public static readonly DependencyProperty OrderServiceTypesProperty =
			Register( (DeliverySettingsModel o) => o.OrderServiceTypes );

		public static readonly DependencyProperty SelectedServiceTypeProperty =
			Register( (DeliverySettingsModel o) => o.SelectedServiceType );

		public DeliverySettingsModel()
		{
			DeliveryTimerMode = Services.Config.CashServerConfig.DeliveryTimerMode;

		    // Distinct collapses order types that share a service type. For example, three order
		    // types covering two service types produce two items, in the order in which each
		    // service type first appears.
		    var serviceTypes = ModelFactory.Deliveries.AvailableOrderTypes.Select( t => t.OrderServiceType ).Distinct().ToArray();
            // Key holds the enum value as an int, e.g. Courier is stored as
            // (int)OrderServiceTypes.DeliveryByCourier.
            OrderServiceTypes = new ObservableCollection<IOrderServiceTypeItem>( serviceTypes.Select( t => new OrderServiceTypeItem
            {
                Key = (int) t,
                Title = t.GetLocalizedFriendlyName()
            } ) );
		}

		/// <summary>
		/// The type is nullable, so a null from the config or from a later assignment is stored as
		/// it is.
		/// </summary>
		public DeliveryTimerMode? DeliveryTimerMode
		{
			get { return (DeliveryTimerMode?)GetValue( DeliveryTimerModeProperty ); }
			set
			{
				SetValue( DeliveryTimerModeProperty, value );
			}
		}

	    [NotNull]
	    public ObservableCollection<IOrderServiceTypeItem> OrderServiceTypes
	    {
	        get { return (ObservableCollection<IOrderServiceTypeItem>)GetValue(OrderServiceTypesProperty); }
	        set { SetValue(OrderServiceTypesProperty, value); }
	    }

	    /// <summary>
	    /// The constructor does not assign this property, so it keeps the dependency property's
	    /// default until a caller sets it.
	    /// </summary>
	    [NotNull]
	    public IOrderServiceTypeItem SelectedServiceType
	    {
	        get { return (IOrderServiceTypeItem)GetValue(SelectedServiceTypeProperty); }
	        set { SetValue(SelectedServiceTypeProperty, value); }
	    }
	}
}
