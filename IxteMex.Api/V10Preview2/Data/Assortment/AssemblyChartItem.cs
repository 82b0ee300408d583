/*
 * Holds one row of an assembly chart: a product, three decimal amounts, an optional size and a
 * sort position. It is serialized by hand through ISerializable. GetObjectData writes Id and each
 * property under a string key, and the private constructor reads the same keys back, with Id
 * passed to the Entity base. Adding a property means adding it on both sides with the same key.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class AssemblyChartItem : Entity, IAssemblyChartItem, ISerializable {
		public AssemblyChartItem(Guid id) : base(id) {}

		/// <summary>
		/// Deserialization constructor. Each amount is unboxed straight to decimal, so the stored
		/// value must have been written as a decimal under exactly that key.
		/// </summary>
		private AssemblyChartItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
			AmountIn = (decimal) info.GetValue("AmountIn", typeof (decimal));
			AmountMiddle = (decimal) info.GetValue("AmountMiddle", typeof (decimal));
			AmountOut = (decimal) info.GetValue("AmountOut", typeof (decimal));
			ProductSize = (IProductSize) info.GetValue("ProductSize", typeof (IProductSize));
			SortOrder = (int) info.GetValue("SortOrder", typeof (int));
		}

		#region IAssemblyChartItem

		public IProduct Product { get; set; }

		public decimal AmountIn { get; set; }

		public decimal AmountMiddle { get; set; }

		public decimal AmountOut { get; set; }

		public IProductSize ProductSize { get; set; }

		/// <summary>
		/// SortOrder is only stored here. Nothing in this class orders rows by it or checks that
		/// values are unique.
		/// </summary>
		public int SortOrder { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// The parameterless check guards only the writing side; the constructor above reads from
		/// info without testing it.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("AmountIn", AmountIn);
			info.AddValue("AmountMiddle", AmountMiddle);
			info.AddValue("AmountOut", AmountOut);
			info.AddValue("ProductSize", ProductSize);
			info.AddValue("SortOrder", SortOrder);
		}

		#endregion
	}
}
