/*
 * Wraps one preliminary order that is not deleted, for a list where the user marks which orders to
 * delete. Creation time and number are read directly from the wrapped order. Only IsToDelete is a
 * dependency property, so it alone can be bound with change notification.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
	internal sealed class PreliminaryOrderDeleteInfoModel : IxteMex.Common.Ui.MvcFramework.ModelBase< PreliminaryOrderDeleteInfoModel >, IPreliminaryOrderDeleteInfoModel
	{
		#region Static fields

		public static readonly DependencyProperty IsToDeleteProperty = Register(o => o.IsToDelete);

		#endregion

		#region Fields

		private readonly IPreliminaryOrder preliminaryOrder;

		#endregion

		#region Constructors

		public PreliminaryOrderDeleteInfoModel( IPreliminaryOrder preliminaryOrder )
		{
			if ( preliminaryOrder == null )
				throw new ArgumentNullException( "preliminaryOrder" );
			
			// Deleted orders are refused here, so every instance wraps an order that was not
			// deleted when the instance was built.
			if ( preliminaryOrder.Deleted )
				throw new ArgumentException( "Preliminary order must be nondeleted.", "preliminaryOrder" );
			
			this.preliminaryOrder = preliminaryOrder;
		}

		#endregion

		#region Public properties

		public IPreliminaryOrder PreliminaryOrder { get { return preliminaryOrder; } }

		public DateTime CreateTime { get { return preliminaryOrder.CreateTime; } }

		public string Number { get { return preliminaryOrder.Number; } }

		public bool IsToDelete
		{
			get { return (bool)GetValue( IsToDeleteProperty ); }
			set { SetValue( IsToDeleteProperty, value ); }
		}

		#endregion
	}
}
