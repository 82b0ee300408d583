/*
 * One row of an incoming price list: the native product it prices, the id of the list that
 * contains it, a cost price, an optional allowed price deviation and a soft-delete flag.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[Brarovo.Framework.Data.DataClassAttribute("AbstractIncomingPriceListItem")]
	public abstract partial class AbstractIncomingPriceListItem : Entity {
		[HasDefaultValue()]
		private bool deleted;
		[NotNullField()]
		private Product nativeProduct;
		/// <summary>
		/// Stores the container's Guid rather than a reference, so a row is tied to its list by id
		/// alone.
		/// </summary>
		private Guid containerId;
		[HasDefaultValue()]
		private decimal costPrice;
		[HasDefaultValue()]
		private decimal? allowablePriceDeviation;
		
		public bool Deleted {
			get { return deleted; }
			set { deleted = value; }
		}
		
		public Product NativeProduct {
			get { return nativeProduct; }
			set {
				// A null product throws here, and the field keeps its previous value.
				if(value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				nativeProduct = value;
			}
		}
		
		public Guid ContainerId {
			get { return containerId; }
			set { containerId = value; }
		}
		
		public decimal CostPrice {
			get { return costPrice; }
			set { costPrice = value; }
		}
		
		public decimal? AllowablePriceDeviation {
			get { return allowablePriceDeviation; }
			set { allowablePriceDeviation = value; }
		}
	}
}
