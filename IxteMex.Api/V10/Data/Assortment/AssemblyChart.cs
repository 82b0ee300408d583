/*
 * Holds an assembly chart for a product as a serializable entity. It carries a product reference,
 * an optional date range, an assembled amount, several text fields, image data, a size assembly
 * strategy and a read-only list of chart items. Serialization is done by hand: GetObjectData
 * writes each property under a fixed string key, and the private constructor reads the same keys
 * back, so the two key lists must be changed together. The entity id travels under the key Id and
 * is passed to the base Entity constructor before any property is restored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class AssemblyChart : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IAssemblyChart, ISerializable {
		public IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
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
		public IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy ProductSizeAssemblyStrategy { get; set; }
		/// <summary>
		/// Only code in this assembly or the deserialization constructor can replace Items, because
		/// its setter is internal. The whole list is serialized as one value under the key Items.
		/// </summary>
		public IReadOnlyList<IxteMex.Api.Data.Assortment.IAssemblyChartItem> Items { get; internal set; }

		public AssemblyChart(global::System.Guid id) : base(id) {
		}

		/// <summary>
		/// A formatter runs this when it rebuilds the object. The Id is read inside the base call
		/// because the base constructor needs it before the body runs. GetValue throws if a key is
		/// absent, so a stream written without any one of these keys cannot be read.
		/// </summary>
		private AssemblyChart(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			this.Product = (IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Product", typeof(IxteMex.Api.Data.Assortment.IProduct));
			// When null was written for a nullable date, it comes back as null, so the cast to
			// DateTime? keeps an unset date unset.
			DateFrom = (DateTime?)info.GetValue("DateFrom", typeof(DateTime?));
			DateTo = (DateTime?)info.GetValue("DateTo", typeof(DateTime?));
			AssembledAmount = (decimal)info.GetValue("AssembledAmount", typeof(decimal));
			TechnologyDescription = (string)info.GetValue("TechnologyDescription", typeof(string));
			Description = (string)info.GetValue("Description", typeof(string));
			Appearance = (string)info.GetValue("Appearance", typeof(string));
			Organoleptic = (string)info.GetValue("Organoleptic", typeof(string));
			OutputComment = (string)info.GetValue("OutputComment", typeof(string));
			HasImage = (bool)info.GetValue("HasImage", typeof(bool));
			ImageId = (Guid?)info.GetValue("ImageId", typeof(Guid?));
			ProductSizeAssemblyStrategy = (IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy)info.GetValue("ProductSizeAssemblyStrategy", typeof(IxteMex.Api.Data.Assortment.ProductSizeAssemblyStrategy));
			// The formatter may hand over referenced objects such as this list before they are
			// fully deserialized. For that reason the constructor only stores the reference and
			// does not inspect it.
			Items = (IReadOnlyList<IxteMex.Api.Data.Assortment.IAssemblyChartItem>)info.GetValue("Items", typeof(IReadOnlyList<IxteMex.Api.Data.Assortment.IAssemblyChartItem>));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold serialization formatter permission. The
		/// order of the AddValue calls does not matter, because values are looked up by name.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Product", this.Product);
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

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
