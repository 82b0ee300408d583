extern alias IxteMexApiV6;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V6.Data.Device;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.V6.Data.Print;
using IxteMex.Api.V6.Data.Taxes;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V6.Data
{
	/// <summary>
	/// The projections of tax categories, printers, cafe sessions, reserves, survey items and
	/// donation types that OperationService and NotificationService call; written as V7's copy
	/// (Data/Projector.BrdPaymentsAndDevices.cs) and V5's (reserves) build them, in V6's member set.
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

		internal IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve CreateFrom(Brarovo.CashServer.Services.Data.IReserveEntity source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve)entity;

			var result = new Brd.Reserve(source.Id);
			// Cached before Order, Client and Tables are projected, so a reference that leads back
			// to this reserve reuses this object.
			this.cache.Add(result.Id, result);
			result.Order = CreateFrom(source.TryGetOrder());
			result.Client = CreateFrom(source.GetCustomer());
			result.GuestsComingTime = source.GuestComing;
			result.EstimatedStartTime = source.DateTime;
			result.Comment = source.Comment;
			result.Status = source.Status.ToApiReserveStatus();
			result.Tables = source.ReservedTables.Select(item => CreateFrom(item)).ToList();
			result.GuestsCount = source.GuestsCount;
			result.Duration = source.Duration;
			result.ShouldRemind = source.ShouldRemind;
			return result;
		}

		internal IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (IxteMexApiV6::IxteMex.Api.Data.Brd.ISurveyItem)entity;

			var result = new Brd.SurveyItem(source.Id);
			this.cache.Add(result.Id, result);
			result.Type = source.Type.ToApiSurveyType();
			result.Question = source.Question;
			return result;
		}

		/// <summary>
		/// V6's donation type carries its id only (the contract's IDonationType has no other member).
		/// </summary>
		internal IxteMexApiV6::IxteMex.Api.Data.Payments.IDonationType CreateFrom(Brarovo.CashServer.Services.Data.IDonationType source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
				return (IxteMexApiV6::IxteMex.Api.Data.Payments.IDonationType)entity;

			var result = new Payments.DonationType(source.Id);
			this.cache.Add(result.Id, result);
			return result;
		}
	}
}
