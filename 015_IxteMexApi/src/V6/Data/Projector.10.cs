extern alias IxteMexApiV6;
using IxteMex.Api.V6.Data.Device;
using IxteMex.Api.V6.Data.Print;
using IxteMex.Api.V6.Data.Taxes;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V6.Data
{
	/// <summary>
	/// The projections of tax categories, printers and cafe sessions that OperationService calls;
	/// written as V7's copy (Data/Projector.9.cs) builds them, in V6's member set.
	/// </summary>
	internal sealed partial class Projector
	{
		internal ITaxCategory CreateFrom(Brarovo.CashServer.Services.Data.ITaxCategory source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (ITaxCategory)entity;

			var result = new TaxCategory(source.Id);
			this.cache.Add(result.Id, result);
			result.Name = source.Name;
			result.VatPercent = source.VatPercent;
			return result;
		}

		/// <summary>
		/// The key is the printer info's Id, so a printer shares the id space of the server records
		/// in the same cache.
		/// </summary>
		internal IPrinterRef CreateFrom(IxteMex.Api.Print.PrinterInfo source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (IPrinterRef)entity;

			var result = new PrinterRef(source.Id);
			this.cache.Add(result.Id, result);
			result.CheckIsConfigured = source.CheckIsConfigured;
			return result;
		}

		internal ICafeSession CreateFrom(Brarovo.CashServer.Services.Data.ICafeSession source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (ICafeSession)entity;

			var result = new CafeSession(source.Id);
			this.cache.Add(result.Id, result);
			result.Number = source.Number;
			result.OpenTime = source.OpenDate;
			return result;
		}
	}
}
