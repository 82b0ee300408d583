/*
 * Immutable bundle of the inputs needed to create a compound order item. The constructor validates
 * them once, and get-only properties expose them through readonly fields.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems
{
	public sealed class CompoundItemCreateParams
	{
		public CompoundItemCreateParams(IProduct product,
			decimal amount,
			IRestaurantSection section,
			IModifierSchema modifierSchema,
			IPriceListDocument selectedPriceListDocument,
			bool useBasePriceListDocument,
			Guid? priceListDocumentId,
			Guid guestId)
		{
			// Only product, section and modifier schema are required; amount is not range-checked,
			// so zero or negative values are stored as given.
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			if (section == null)
			{
				throw new ArgumentNullException(nameof(section));
			}

			if (modifierSchema == null)
			{
				throw new ArgumentNullException(nameof(modifierSchema));
			}

			this.product = product;
			this.amount = amount;
			this.section = section;
			this.modifierSchema = modifierSchema;
			// The price-list inputs are kept as passed: the selected document and
			// PriceListDocumentId may be null. Nothing ties the id to the document or to the
			// UseBasePriceListDocument flag.
			this.selectedPriceListDocument = selectedPriceListDocument;
			this.useBasePriceListDocument = useBasePriceListDocument;
			this.priceListDocumentId = priceListDocumentId;
			// guestId is a non-nullable Guid, so Guid.Empty is accepted and stored unchanged.
			this.guestId = guestId;
		}

		public IProduct Product
		{
			get { return product; }
		}

		public decimal Amount
		{
			get { return amount; }
		}

		public IRestaurantSection Section
		{
			get { return section; }
		}

		public IModifierSchema ModifierSchema
		{
			get { return modifierSchema; }
		}

		public IPriceListDocument SelectedPriceListDocument
		{
			get { return selectedPriceListDocument; }
		}

		public bool UseBasePriceListDocument
		{
			get { return useBasePriceListDocument; }
		}

		public Guid? PriceListDocumentId
		{
			get { return priceListDocumentId; }
		}

		public Guid GuestId
		{
			get { return guestId; }
		}

		/// <summary>
		/// These fields are assigned only in the constructor, so an instance never changes after
		/// creation; the referenced objects are held by reference, not copied.
		/// </summary>
		private readonly IProduct product;
		private readonly decimal amount;
		private readonly IRestaurantSection section;
		private readonly IModifierSchema modifierSchema;
		private readonly IPriceListDocument selectedPriceListDocument;
		private readonly bool useBasePriceListDocument;
		private readonly Guid? priceListDocumentId;
		private readonly Guid guestId;
	}
}
