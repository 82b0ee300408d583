using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Элемент накладной на отпуск.
	/// </summary>
	[DataClass("EgaisOutgoingInvoiceItem")]
	public class EgaisOutgoingInvoiceItem : EgaisAbstractInvoiceItem {
		/// <summary>
		/// Идентификатор региона поставщика
		/// </summary>
		private string prevBRegId;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisOutgoingInvoiceItem () : base() {}

		// full constructor
		public EgaisOutgoingInvoiceItem(Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo, string identityId, string packId, string party, string aRegId, string bRegId, string exciseNumber, DateTime? exciseDate, decimal? exciseSum, decimal? exciseBs, EgaisOrganizationInfo originalClient, string prevBRegId) : base(id, num, supplierProduct, amountUnit, containerId, productInfo, identityId, packId, party, aRegId, bRegId, exciseNumber, exciseDate, exciseSum, exciseBs, originalClient) {
			// Only the full constructor sets this; the compact constructor leaves it null.
			this.prevBRegId = prevBRegId;
		}
		// compact constructor
		public EgaisOutgoingInvoiceItem(Guid id, EgaisProductInfo productInfo, string identityId, string aRegId) : base(id, productInfo, identityId, aRegId) {
			 
		}

		/// <summary>
		/// Идентификатор региона поставщика
		/// </summary>
		public string PrevBRegId {
			// No null check here, unlike NotNull-marked fields elsewhere; null is a valid stored
			// value.
			set { prevBRegId = value; }
			get { return prevBRegId; }
		}
	}
}
