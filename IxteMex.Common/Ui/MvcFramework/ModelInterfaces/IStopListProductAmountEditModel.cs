/*
 * Defines the editor for one product's stop list amount. It offers selectable sizes and numpad
 * input, reads the amount through GetAmount, and reports whether the product can be removed from
 * the list.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IStopListProductAmountEditModel : IDisposable
	{
		IProduct Product { get; }

		string LocalizedName { get; }

		decimal GetAmount();

		IEnumerable<IProductSize> AvailableProductSizes { get; }

		void CalcaulateOnAmountChanged();

		IProductSize SelectedProductSize { get; set; }

		INumberValueInputModel AmountInput { get; set; }
		bool CanRemoveFromStopList { get; }
	}
}
