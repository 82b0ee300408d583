/*
 * Wraps an opened order for the list shown when a cafe session closes, and passes the close and
 * edit flags on to the base properties. Order and TableName are read-only dependency properties:
 * only this class holds the keys that can set them.
 */
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Model.CafeSession
{
	internal sealed class OrderOpenedCloseInfoModel : OrderBaseCloseInfoModel, IOrderOpenedCloseInfoModel
	{
		#region Static fields

		/// <summary>
		/// The key stays private, so outside code can read and bind Order, but only this class can
		/// write it.
		/// </summary>
		private static readonly DependencyPropertyKey OrderPropertyKey =
			DependencyPropertyHelper< OrderOpenedCloseInfoModel >.RegisterReadOnly(
				o => o.Order );

		/// <summary>
		/// Public handle for reading and binding Order; writes go through OrderPropertyKey.
		/// </summary>
		public static readonly DependencyProperty OrderProperty = OrderPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey TableNamePropertyKey =
			DependencyPropertyHelper< OrderOpenedCloseInfoModel >.RegisterReadOnly(
				o => o.TableName );

		public static readonly DependencyProperty TableNameProperty = TableNamePropertyKey.DependencyProperty;

		#endregion

		#region Constructors

		public OrderOpenedCloseInfoModel( IOpenedOrderInfoModel orderModel, bool isToClose, bool isEditable )
		{
			Order = orderModel;
			IsToClose = isToClose;
			IsEditable = isEditable;
		}

		#endregion

		#region Public properties

		public IOpenedOrderInfoModel Order
		{
			get { return (IOpenedOrderInfoModel)GetValue( OrderProperty ); }
			private set { SetValue( OrderPropertyKey, value ); }
		}

		public string TableName { get { return (string)GetValue( TableNameProperty ); } }

		#endregion
	}
}
