/*
 * An abstract base for one line of an external document. It holds a position number, the matched
 * product and the supplier's product, a unit and optional container id, four nullable quantities,
 * a price and a comment. It derives from Entity, not CachedEntity like the document header. No
 * field depends on another here: AmountInPrimaryUnit is stored as given and is not computed from
 * Amount and AmountUnit.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AbstractExternalDocumentItem")]
	public abstract class AbstractExternalDocumentItem : Entity {
		private int num;
		private Product product;
		/// <summary>
		/// Set by the full constructor, while product is left null for later assignment.
		/// </summary>
		private Product supplierProduct;
		private MeasureUnit amountUnit;
		private Guid? containerId;
		/// <summary>
		/// All four quantities are nullable and independent; each stays null until it is set.
		/// </summary>
		private decimal? incomingAmount;
		private decimal? amount;
		private decimal? actualAmount;
		private decimal? amountInPrimaryUnit;
		private decimal? price;
		private string comment;
		protected AbstractExternalDocumentItem() { }
		/// <summary>
		/// Fills num, supplierProduct, amountUnit and containerId only; product, the amounts, price
		/// and comment keep their defaults.
		/// </summary>
		protected AbstractExternalDocumentItem(Guid id, int num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId):base(id) {
			this.num = num;
			this.supplierProduct = supplierProduct;
			this.amountUnit = amountUnit;
			this.containerId = containerId;
		}
		/// <summary>
		/// Leaves every field at its default, including num at 0.
		/// </summary>
		protected AbstractExternalDocumentItem(Guid id):base(id) { }
		public int Num { get { return num; } set { num = value; } }
		public Product Product { get { return product; } set { product = value; } }
		public Product SupplierProduct { get { return supplierProduct; } set { supplierProduct = value; } }
		public MeasureUnit AmountUnit { get { return amountUnit; } set { amountUnit = value; } }
		public Guid? ContainerId { get { return containerId; } set { containerId = value; } }
		public decimal? IncomingAmount { get { return incomingAmount; } set { incomingAmount = value; } }
		public decimal? Amount { get { return amount; } set { amount = value; } }
		public decimal? ActualAmount { get { return actualAmount; } set { actualAmount = value; } }
		public decimal? AmountInPrimaryUnit { get { return amountInPrimaryUnit; } set { amountInPrimaryUnit = value; } }
		public decimal? Price { get { return price; } set { price = value; } }
		public string Comment { get { return comment; } set { comment = value; } }
	}
}
