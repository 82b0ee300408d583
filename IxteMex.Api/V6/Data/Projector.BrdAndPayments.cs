extern alias IxteMexApiV6;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V6.Data.Brd;
using IxteMex.Api.V6.Data.Device;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Payments;
using IxteMex.Api.V6.Extensions;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using Entity = IxteMex.Api.Data.Entity;
using IPaymentItem = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem;
using IPaymentType = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType;

namespace IxteMex.Api.V6.Data
{
	/// <summary>
	/// The projections of guests, their addresses, payments and cash registers that
	/// the other pieces call; written as V7's copy (Data/Projector.BrdPaymentsAndDevices.cs) builds them, in V6's
	/// member set.
	/// </summary>
	internal sealed partial class Projector
	{
		internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IDeliveryCancelCause)entity;

			var result = new DeliveryCancelCause(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			return result;
		}

		internal IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IRegion)entity;

			var result = new Region(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			return result;
		}

		internal ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (ICity)entity;

			var result = new City(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.IsActive = !source.Deleted;
			return result;
		}

		internal IStreet CreateFrom(Brarovo.CashServer.Services.Data.IStreetEntity source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IStreet)entity;

			var result = new Street(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.IsActive = !source.IsDeleted;
			result.City = CreateFrom(source.City);
			result.ExternalId = source.ExternalId;
			result.Revision = source.LocalRevision;
			return result;
		}

		/// <summary>
		/// Addresses carry no id and are not cached: every call builds a new object.
		/// </summary>
		internal IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
		{
			if (source == null)
				return null;

			return new Address
				{
					Region = CreateFrom(source.Region),
					Street = CreateFrom(source.GetStreet()),
					House = source.House,
					Building = source.Building,
					Flat = source.Flat,
					Entrance = source.Entrance,
					Floor = source.Floor,
					Doorphone = source.Doorphone,
					Index = source.Index,
					ExternalCartographyId = source.ExternalCartographyId,
					AdditionalInfo = source.AdditionalInfo
				};
		}

		internal IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
		{
			if (source == null)
				return null;

			return new Phone
				{
					Value = source.Number,
					IsMain = source.IsMain
				};
		}

		internal IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
		{
			if (source == null)
				return null;

			return new Email
				{
					Value = source.Value,
					Comment = source.Comment,
					IsMain = source.IsMain
				};
		}

		/// <summary>
		/// Cached before addresses, phones and the marketing source are projected, so a reference
		/// that leads back to this client reuses this object.
		/// </summary>
		internal IClient CreateFrom(Brarovo.CashServer.Services.Data.ICustomerEntity source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IClient)entity;

			var result = new Client(source.Id);
			cache.Add(result.Id, result);

			var customer = (Brarovo.CashServer.Services.Data.ICustomer)source;
			result.Name = source.Name;
			result.Surname = source.Surname;
			result.Nick = source.Nick;
			result.Comment = source.Comment;
			result.CardNumber = source.CardNumber;
			result.InBlacklist = source.InBlackList;
			result.BlacklistReason = customer.BlackListReason;
			result.Addresses = customer.Addresses.Select(item => CreateFrom(item)).ToList();
			// The first main address gives the index; with no main address it is null.
			var mainAddressIndex = customer.Addresses.IndexOf(a => a.IsMain);
			result.MainAddressIndex = mainAddressIndex == -1 ? null : mainAddressIndex;
			result.Phones = customer.Phones.Select(item => CreateFrom(item)).ToList();
			result.Emails = customer.Emails.Select(item => CreateFrom(item)).ToList();
			result.MarketingSource = CreateFrom(customer.MarketingSource);
			// The server keeps the customer's net id as its BraratroBizId (011's delivery converter
			// reads BraratroBizId from BraratroBizInfo.BraratroNetId).
			result.BraratroNetId = customer.BraratroBizId;
			result.BraratroBizId = customer.BraratroBizId;
			result.DateCreated = customer.DateCreated;
			result.LinkedCounteragent = CreateFrom(customer.LinkedCounteragent);
			result.Revision = source.LocalRevision;
			result.ReceivesNotifications = customer.ReceivesOrderStatusNotifications;
			result.BirthDate = customer.BirthDate;
			result.LastOrderDate = customer.LastOrderDate;
			result.Gender = customer.Gender.ToApiGender();
			return result;
		}

		internal IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IMarketingSource)entity;

			var result = new MarketingSource(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			return result;
		}

		internal IPaymentType CreateFrom(Brarovo.CashServer.Services.Data.IPaymentType source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IPaymentType)entity;

			var result = new PaymentType(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.IsCombinable = source.Combinable;
			result.Kind = source.GetPaymentTypeKind();
			result.IsEnabled = Services.Payment.IsEnabled(source, false);
			result.IsHidden = source.HideInFront;
			result.CanDisplayChange = source.CanDisplayChange;
			result.DiscountType = CreateFrom(source.Discount);
			result.CanBeExternalProcessed = source.CanBeExternalProcessed();
			return result;
		}

		/// <summary>
		/// The order is needed only to find the point of sale; the result is cached by payment id,
		/// so the order given on the first call for an id decides PointOfSale.
		/// </summary>
		internal IPaymentItem CreateFrom(Brarovo.CashServer.Services.Data.IPaymentItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder sourceOrder)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (IPaymentItem)entity;

			var result = new PaymentItem(source.Id);
			cache.Add(result.Id, result);
			result.Sum = source.Sum;
			result.MinSum = source.MinSum;
			result.MaxSum = source.MaxSum;
			result.Status = source.Status.ToApiPaymentStatus();
			result.AdditionalData = source.Type.GetAdditionalData(source);
			result.Type = CreateFrom(source.Type);
			result.IsPreliminary = source.IsPreliminary;
			result.IsExternal = source.IsExternal;
			result.IsProcessedExternally = source.IsProcessedExternally;
			result.IsPrepay = source.Prepay;
			result.PointOfSale = CreateFrom(IxteMex.Api.Extensions.PaymentItemExtensions.GetPointOfSale(source, sourceOrder));
			return result;
		}

		internal ICashRegisterInfo CreateFrom(Brarovo.CashServer.Services.Data.ICashRegister source)
		{
			if (source == null)
				return null;

			Entity entity;
			if (cache.TryGetValue(source.Id, out entity))
				return (ICashRegisterInfo)entity;

			var result = new CashRegisterInfo(source.Id);
			cache.Add(result.Id, result);
			result.Name = source.Name;
			result.FriendlyName = source.FriendlyName;
			result.Number = source.Number;
			result.HasDriver = source.Driver != null;
			result.IsVirtual = source.IsVirtual();
			result.FullCheque = source.FullCheque;
			result.SerialNumber = source.SerialNumber;
			result.PrintChange = source.PrintChange;
			result.PrintNds = source.PrintNds;
			result.CheckCashDrawer = source.CheckCashDrawer;
			result.VirtualChequePrinterId = source.VirtualChequePrinter?.Id;
			result.EmulateDayShift = source.EmulateDayShift;
			result.EmulateFiscalCheques = source.EmulateFiscalCheques;
			result.EmulateFiscalReports = source.EmulateFiscalReports;
			result.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
			result.PrintOrderNumber = source.PrintOrderNumber;
			result.IsOfdSupported = source.IsOfdSupported;
			result.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;
			return result;
		}
	}
}
