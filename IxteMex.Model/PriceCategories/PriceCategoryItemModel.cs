/*
 * Wraps a client price category for display with a customer id, owner text and an active flag, all
 * fixed at construction, while Name and Id are read from the wrapped category on each access.
 */
using System;
using System.Diagnostics;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;

namespace IxteMex.Model.PriceCategories {

	/// <summary>
	/// The debugger shows the action log text, such as a name followed by " / active".
	/// </summary>
	[DebuggerDisplay("{" + nameof(ToActionLogString) + "()}")]
	internal sealed class PriceCategoryItemModel : IPriceCategoryItemModel, IActionLogDisplayable {

		private readonly IClientPriceCategory priceCategory;

		public string Name => priceCategory.Name;

		public Guid Id => priceCategory.Id;

		public Guid? CustomerId { get; }

		public bool IsActive { get; }

		public string OwnerInformation { get; }

		public PriceCategoryItemModel(IClientPriceCategory priceCategory, Guid? customerId, string ownerInformation, bool isActive) {
			if (priceCategory == null) {
				throw new ArgumentNullException(nameof(priceCategory));
			}
			this.priceCategory = priceCategory;
			CustomerId = customerId;
			OwnerInformation = ownerInformation;
			IsActive = isActive;
		}

		public string ToActionLogString() => $"{Name} / {(IsActive ? "active" : "inactive")}";
	}
}
