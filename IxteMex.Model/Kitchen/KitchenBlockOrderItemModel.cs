/*
 * Base for every kitchen block row. It holds the wrapped order item and an optional parent block,
 * plus a selection flag stored as a read-only dependency property that only code in this assembly
 * may set. Subclasses decide how Amount and the waiter-start animation flag are produced, either
 * fixed at construction or kept current by a tracker. The text form used by ToString and the
 * debugger comes from the order item's action-log string.
 */
using IxteMex.Common.Ui.MvcFramework;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using ItemModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel;

namespace IxteMex.Model.Kitchen
{
	[System.Diagnostics.DebuggerDisplay( "{ToActionLogString()}" )]
	internal abstract class KitchenBlockOrderItemModel : DisposableModelBase<KitchenBlockOrderItemModel>, IKitchenBlockOrderItemModel, IActionLogDisplayable
	{
		#region Конструкторы

		protected KitchenBlockOrderItemModel( IKitchenOrderItemModel item )
		{
			OrderItem = item;
		}

		#endregion
		/// <summary>
		/// Not set by the constructor, so it stays null until something assigns it.
		/// </summary>
		public IKitchenBlock ParentBlockItem { get; set; }

		public IKitchenOrderItemModel OrderItem { get; }

		#region DependencyProperties

		private static readonly DependencyPropertyKey IsSelectedPropertyKey =
			DependencyPropertyHelper< KitchenBlockOrderItemModel >.RegisterReadOnly( o => o.IsSelected );

		/// <summary>
		/// Выбран ли элемент (для пробелов)
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

		public bool IsSelected
		{
			get { return (bool)GetValue( IsSelectedProperty ); }
			// Writes through the key because the property is registered read-only; the public
			// DependencyProperty cannot be set.
			internal set { SetValue( IsSelectedPropertyKey, value ); }
		}

		#endregion

		#region Реализация IActionLogDisplayable
		
		/// <summary>
		/// Sealed so that no row type can change its text; it always equals the order item's
		/// action-log string.
		/// </summary>
		public sealed override string ToString() => ToActionLogString();

		public string ToActionLogString() => OrderItem.ToActionLogString();

		public abstract decimal Amount { get; }

		public abstract bool CookingStartedByWaiterStartAnimation { get; }

		#endregion
	}
}
