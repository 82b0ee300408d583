/*
 * Holds one assembly chart: a product with an optional date range, an assembled amount, text
 * descriptions, an image reference, a size strategy and a list of item rows. It moves through .NET
 * runtime serialization by hand. GetObjectData writes the inherited Id and every property into a
 * SerializationInfo under a fixed string key. The private constructor reads the same keys back and
 * passes Id to the Entity base before setting the rest. Both key lists must stay identical,
 * because GetValue throws SerializationException for a key that was never written.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Collections.Generic;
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
	sealed class AssemblyChart : Entity, IAssemblyChart, ISerializable {
		public AssemblyChart(Guid id) : base(id) {}

		/// <summary>
		/// The formatter calls this constructor by reflection. Id is read inside the base call
		/// because Entity must receive it before the body runs. A null DateFrom survives the round
		/// trip: GetValue returns a null reference, and the cast to DateTime? turns it back into
		/// null.
		/// </summary>
		private AssemblyChart(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
			DateFrom = (DateTime?) info.GetValue("DateFrom", typeof (DateTime?));
			DateTo = (DateTime?) info.GetValue("DateTo", typeof (DateTime?));
			AssembledAmount = (decimal) info.GetValue("AssembledAmount", typeof (decimal));
			TechnologyDescription = (string) info.GetValue("TechnologyDescription", typeof (string));
			Description = (string) info.GetValue("Description", typeof (string));
			Appearance = (string) info.GetValue("Appearance", typeof (string));
			Organoleptic = (string) info.GetValue("Organoleptic", typeof (string));
			OutputComment = (string) info.GetValue("OutputComment", typeof (string));
			HasImage = (bool) info.GetValue("HasImage", typeof (bool));
			ImageId = (Guid?) info.GetValue("ImageId", typeof (Guid?));
			ProductSizeAssemblyStrategy = (ProductSizeAssemblyStrategy) info.GetValue("ProductSizeAssemblyStrategy", typeof (ProductSizeAssemblyStrategy));
			// The item list is restored as one object graph with the chart, so each row it
			// references is rebuilt during the same deserialization.
			Items = (IReadOnlyList<IAssemblyChartItem>) info.GetValue("Items", typeof (IReadOnlyList<IAssemblyChartItem>));
		}

		#region IAssemblyChart

		public IProduct Product { get; set; }

		public DateTime? DateFrom { get; set; }

		public DateTime? DateTo { get; set; }

		public decimal AssembledAmount { get; set; }

		public string TechnologyDescription { get; set; }

		public string Description { get; set; }

		public string Appearance { get; set; }

		public string Organoleptic { get; set; }

		public string OutputComment { get; set; }

		public bool HasImage { get; set; }

		public Guid? ImageId { get; set; }

		public ProductSizeAssemblyStrategy ProductSizeAssemblyStrategy { get; set; }

		/// <summary>
		/// The setter is internal, so code outside the assembly can read the list but cannot
		/// replace it.
		/// </summary>
		public IReadOnlyList<IAssemblyChartItem> Items { get; internal set; }

		#endregion

		#region IEntity

		/// <summary>
		/// This explicit implementation maps the interface's Id onto the Guid held by the Entity
		/// base, so both report the same value.
		/// </summary>
		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold the serialization-formatter permission
		/// under code access security. Values are looked up by name when read back, so only the key
		/// strings matter and not the order of the AddValue calls.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("DateFrom", DateFrom);
			info.AddValue("DateTo", DateTo);
			info.AddValue("AssembledAmount", AssembledAmount);
			info.AddValue("TechnologyDescription", TechnologyDescription);
			info.AddValue("Description", Description);
			info.AddValue("Appearance", Appearance);
			info.AddValue("Organoleptic", Organoleptic);
			info.AddValue("OutputComment", OutputComment);
			info.AddValue("HasImage", HasImage);
			info.AddValue("ImageId", ImageId);
			info.AddValue("ProductSizeAssemblyStrategy", ProductSizeAssemblyStrategy);
			info.AddValue("Items", Items);
		}

		#endregion
	}
}
