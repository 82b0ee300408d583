/*
 * Holds the state of the EGAIS mark unseal screen as bindable dependency properties: the operation
 * count, the selected EGAIS and RMS products, the write-off type, organization and action, and a
 * message, its type and a progress flag. The constructor fills the fixed choice lists and the
 * starting selections before any binding reads them. Organizations come from the restaurant
 * department's EGAIS settings in the service config. When those settings are null or empty, the
 * organization list stays null and no organization is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using Brarovo.Data;
using Brarovo.CashServer.Services;

namespace IxteMex.Model
{
	internal sealed class EgaisMarkUnsealModel : DisposableModelBase<EgaisMarkUnsealModel>, IEgaisMarkUnsealModel
	{
		/// <summary>
		/// Each Register call ties a property to its getter expression and, where given, a default:
		/// CountOperations starts at 0, the write-off type at SALES, the action at UNSEAL and
		/// ProgressBarVisible at false.
		/// </summary>
		public static readonly DependencyProperty CountOperationsProperty = Register((EgaisMarkUnsealModel o) => o.CountOperations, 0);
		public static readonly DependencyProperty SelectedProductProperty = Register((EgaisMarkUnsealModel o) => o.SelectedProduct, default(IEgaisProductInfo));
		public static readonly DependencyProperty SelectedRmsProductProperty = Register((EgaisMarkUnsealModel o) => o.SelectedRmsProduct, default(IProduct));
		public static readonly DependencyProperty SelectedWriteoffTypeProperty = Register((EgaisMarkUnsealModel o) => o.SelectedWriteoffType, EgaisShopWriteoffType.SALES);
		public static readonly DependencyProperty SelectedOrganizationProperty = Register((EgaisMarkUnsealModel o) => o.SelectedOrganization);
		public static readonly DependencyProperty SelectedActionProperty = Register((EgaisMarkUnsealModel o) => o.SelectedAction, EgaisUnsealEventAction.UNSEAL);
		public static readonly DependencyProperty MessageProperty = Register((EgaisMarkUnsealModel o) => o.Message);
		public static readonly DependencyProperty MessageTypeProperty = Register((EgaisMarkUnsealModel o) => o.MessageType);
		public static readonly DependencyProperty ProgressBarVisibleProperty = Register((EgaisMarkUnsealModel o) => o.ProgressBarVisible, false);

		private readonly List<EgaisShopWriteoffType> writeoffTypes;
		/// <summary>
		/// Assigned only in the constructor when EGAIS settings exist, so it can be null for the
		/// model's whole lifetime.
		/// </summary>
		private readonly List<IEgaisSettingsItem> organizations;

		public EgaisMarkUnsealModel()
		{
			// SALES goes first so it heads the list and matches the default selection.
			writeoffTypes = new List<EgaisShopWriteoffType> { EgaisShopWriteoffType.SALES };
			// The Equals filter keeps SALES from appearing twice; the rest follow in their own
			// sort order, so for VALUES {A, SALES, B} the list is SALES, then A and B in sort
			// order.
			writeoffTypes.AddRange(EgaisShopWriteoffType.VALUES.Where(t => !t.Equals(EgaisShopWriteoffType.SALES)).OrderBy(w => w));

			SelectedWriteoffType = EgaisShopWriteoffType.SALES;

			Actions = new[] { EgaisUnsealEventAction.UNSEAL, EgaisUnsealEventAction.CANCEL };
			SelectedAction = EgaisUnsealEventAction.UNSEAL;
			var departmentEgaisSettings = ServiceFactory.Instance.Config.RestarauntDepartment.EgaisSettings;
			// Without this guard, First below would throw on an empty settings list.
			if (departmentEgaisSettings != null && departmentEgaisSettings.Settings.Any())
			{
				// Sorting by Name makes the default selection the alphabetically first
				// organization.
				organizations = departmentEgaisSettings.Settings.OrderBy(o => o.Name).ToList();
				SelectedOrganization = organizations.First();
			}
		}

		public IProductTreeFilter Filter
		{
			// Every model instance returns the same shared filter, which limits which products can
			// be picked.
			get { return EgaisMarkUnsealProductTreeFilter.Instance; }
		}

		public IReadOnlyCollection<EgaisShopWriteoffType> WriteoffTypes
		{
			get { return writeoffTypes; }
		}

		public IReadOnlyCollection<EgaisUnsealEventAction> Actions { get; }

		public IReadOnlyCollection<IEgaisSettingsItem> Organizations
		{
			// Returns null, not an empty collection, when the department has no EGAIS settings.
			get { return organizations; }
		}

		public int CountOperations
		{
			get { return (int)GetValue(CountOperationsProperty); }
			set { SetValue(CountOperationsProperty, value); }
		}

		public IEgaisProductInfo SelectedProduct
		{
			get { return (IEgaisProductInfo)GetValue(SelectedProductProperty); }
			set { SetValue(SelectedProductProperty, value); }
		}

		public IProduct SelectedRmsProduct
		{
			get { return (IProduct)GetValue(SelectedRmsProductProperty); }
			set { SetValue(SelectedRmsProductProperty, value); }
		}

		public EgaisShopWriteoffType SelectedWriteoffType
		{
			get { return (EgaisShopWriteoffType)GetValue(SelectedWriteoffTypeProperty); }
			set { SetValue(SelectedWriteoffTypeProperty, value); }
		}

		public IEgaisSettingsItem SelectedOrganization
		{
			get { return (IEgaisSettingsItem)GetValue(SelectedOrganizationProperty); }
			set { SetValue(SelectedOrganizationProperty, value); }
		}

		public EgaisUnsealEventAction SelectedAction
		{
			get { return (EgaisUnsealEventAction)GetValue(SelectedActionProperty); }
			set { SetValue(SelectedActionProperty, value); }
		}


		public string Message
		{
			get { return (string)GetValue(MessageProperty); }
			set { SetValue(MessageProperty, value); }
		}

		public MessageType MessageType
		{
			get { return (MessageType)GetValue(MessageTypeProperty); }
			set { SetValue(MessageTypeProperty, value); }
		}

		public bool ProgressBarVisible
		{
			get { return (bool)GetValue(ProgressBarVisibleProperty); }
			set { SetValue(ProgressBarVisibleProperty, value); }
		}
	}
}
