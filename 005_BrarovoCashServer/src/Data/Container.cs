/*
 * Holds an immutable packaging container for a product: a name, an empty weight, a count, a full
 * weight, a default flag and barcodes. One constructor copies a data-layer container. The other
 * takes values from menu code and leaves the id as Guid.Empty. Two instances are equal only when
 * both are of this class with the same name and weight. The hash uses the same two fields, so hash
 * sets and dictionaries agree with Equals.
 */
namespace Brarovo.CashServer.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Data.Metadata;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.Data;

	[CashServerDataClass]
	public sealed class Container: IContainer
	{
		private readonly Guid id;
		private readonly string name;
		private readonly decimal weight;
		private readonly decimal amount;
		private readonly decimal gross;
		private readonly bool isDefault;
		private readonly IReadOnlyCollection<string> barcodes;

		// для сериализации
		private Container()
		{
			name = string.Empty;
		}

		// для уровня данных
		internal Container(Brarovo.Data.Container container, IEnumerable<string> barcodes, bool isDefault)
		{
			if(container == null)
				throw new ArgumentNullException("container");

			id = container.Id;
			name = container.Name;
			weight = container.ContainerWeight;
			gross = container.FullContainerWeight;
			amount = container.Count;
			this.isDefault = isDefault;
			// The barcodes are copied into a new list, so later changes to the caller's sequence
			// do not reach this object. A null sequence stays null, and Barcodes then returns an
			// empty array.
			this.barcodes = barcodes == null ? null : barcodes.ToList();
		}

		// для меню
		internal Container(string name, decimal weight, decimal amount, decimal gross, bool isDefault, List<string> barcodes)
		{
			if(name == null)
				throw new ArgumentNullException("name");

			id = Guid.Empty;
			this.name = name;
			this.weight = weight;
			this.amount = amount;
			this.gross = gross;
			this.isDefault = isDefault;
			// Unlike the other constructor, this one keeps the caller's list itself, so changes
			// the caller makes to it afterwards show through Barcodes.
			this.barcodes = barcodes;
		}
		
		public Guid Id { get { return id; } }
		public string Name { get { return name; } }
		public decimal Weight { get { return weight; } }
		public decimal Gross { get { return gross; } }
		public decimal Amount { get { return amount; } }
		public bool IsDefault { get { return isDefault; } }
		public bool IsImplicit { get { return false; } }
		public IReadOnlyCollection<string> Barcodes { get { return barcodes ?? new string[] {}; } }

		public bool Equals(IContainer other)
		{
			if(other == null)
				return false;
			if(ReferenceEquals(this, other))
				return true;
			var containerOther = other as Container;
			if(containerOther == null)
				return false;
			return Equals(containerOther.Name, name)
			       && containerOther.Weight.Equals(weight);
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;
			if(ReferenceEquals(this, obj))
				return true;
			return obj is IContainer && Equals((IContainer) obj);
		}

		public override int GetHashCode()
		{
			return name.GetHashCode()*397 ^ weight.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("Name: {0}, Weight: {1}, IsDefault: {2}", name, weight, isDefault);
		}
	}
}
