/*
 * Holds one line of an assembly chart as a serializable entity: a product, three decimal amounts,
 * an optional product size and a sort position. GetObjectData stores the Id and each property
 * under a named key, and the private constructor restores them by the same names. Any renamed or
 * added key must therefore change in both places.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class AssemblyChartItem : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IAssemblyChartItem, ISerializable {
		public IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
		public decimal AmountIn { get; set; }
		public decimal AmountMiddle { get; set; }
		public decimal AmountOut { get; set; }
		public IxteMex.Api.Data.Assortment.IProductSize ProductSize { get; set; }
		public int SortOrder { get; set; }

		public AssemblyChartItem(global::System.Guid id)
			: base(id) {
		}

		/// <summary>
		/// The Id is taken from the stream in the base call, so the Entity base is built with the
		/// stored identity. A missing key makes GetValue throw.
		/// </summary>
		private AssemblyChartItem(SerializationInfo info,
		                          StreamingContext context)
			: base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid))) {
			this.Product = (IxteMex.Api.Data.Assortment.IProduct) info.GetValue("Product", typeof(IxteMex.Api.Data.Assortment.IProduct));
			AmountIn = (decimal) info.GetValue("AmountIn", typeof(decimal));
			AmountMiddle = (decimal) info.GetValue("AmountMiddle", typeof(decimal));
			AmountOut = (decimal) info.GetValue("AmountOut", typeof(decimal));
			this.ProductSize = (IxteMex.Api.Data.Assortment.IProductSize) info.GetValue("ProductSize", typeof(IxteMex.Api.Data.Assortment.IProductSize));
			// SortOrder is restored exactly as written; nothing here reorders or checks it.
			SortOrder = (int) info.GetValue("SortOrder", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info,
		                          StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Product", this.Product);
			info.AddValue("AmountIn", AmountIn);
			info.AddValue("AmountMiddle", AmountMiddle);
			info.AddValue("AmountOut", AmountOut);
			info.AddValue("ProductSize", this.ProductSize);
			info.AddValue("SortOrder", SortOrder);
		}

		Guid IEntity.Id {
			get { return base.Id; }
		}
	}
}
