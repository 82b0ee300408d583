/*
 * Presents a measuring unit as an implicit container, so code working through IContainer can treat
 * a plain unit like a package: one unit, zero tare weight and a gross of one. Id and Name are read
 * from the wrapped unit each time they are asked for, while the barcodes are copied at
 * construction. Equality holds only against another instance of this class with the same name, and
 * the hash uses the name alone to match.
 */
namespace Brarovo.CashServer.Data
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Data.Metadata;
	using Brarovo.CashServer.Services.Data;

	[CashServerDataClass]
	internal sealed class MeasuringUnitContainer: IContainer
	{
		private readonly IMeasuringUnit measuringUnit;
		private readonly IReadOnlyCollection<string> barcodes;
		private readonly bool isDefault;

		// для сериализации
		private MeasuringUnitContainer()
		{}

		// для меню
		public MeasuringUnitContainer(IMeasuringUnit measuringUnit, IEnumerable<string> barcodes, bool isDefault)
		{
			if(measuringUnit == null)
				throw new ArgumentNullException("measuringUnit");
			if(barcodes == null)
				throw new ArgumentNullException("barcodes");
			
			this.measuringUnit = measuringUnit;
			// Both arguments are required, and the barcode sequence is copied into a list, so
			// Barcodes never returns null for an instance built here.
			this.barcodes = barcodes.ToList();
			this.isDefault = isDefault;
		}
		
		public Guid Id { get { return measuringUnit.Id; } }
		public string Name { get { return measuringUnit.Name; } }
		public decimal Amount { get { return Decimal.One; } }
		public decimal Weight { get { return Decimal.Zero; } }
		public decimal Gross { get { return Decimal.One; } }
		public bool IsDefault { get { return isDefault; } }
		public bool IsImplicit { get { return true; } }
		public IReadOnlyCollection<string> Barcodes { get { return barcodes; } }
		

		public bool Equals(IContainer other)
		{
			if(other == null)
				return false;
			if(ReferenceEquals(this, other))
				return true;
			var unitOther = other as MeasuringUnitContainer;
			if(unitOther == null)
				return false;
			return Equals(unitOther.Name, Name);
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
				return false;
			if(ReferenceEquals(this, obj))
				return true;
			return obj is IContainer && Equals((IContainer)obj);
		}

		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}
	}
}
