/*
 * Declares state for an EGAIS mark unseal screen: write-off type, action and organization lists,
 * each with a settable selection, plus the chosen EGAIS and RMS products, an operation counter, a
 * typed message and a progress bar flag. It does not extend IDisposable.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IEgaisMarkUnsealModel
	{
		IProductTreeFilter Filter { get; }
		int CountOperations { set; get; }
		IReadOnlyCollection<EgaisShopWriteoffType> WriteoffTypes { get; }
		IReadOnlyCollection<EgaisUnsealEventAction> Actions { get; }
		IReadOnlyCollection<IEgaisSettingsItem> Organizations { get; }
		EgaisShopWriteoffType SelectedWriteoffType { set; get; }
		EgaisUnsealEventAction SelectedAction { set; get; }
		IEgaisSettingsItem SelectedOrganization { set; get; }
		IEgaisProductInfo SelectedProduct { set; get; }
		IProduct SelectedRmsProduct { set; get; }
		string Message { set; get; }
		MessageType MessageType { set; get; }
		bool ProgressBarVisible { set; get; }
	}
}
