namespace IxteMex.Model.Reserves
{
	using System;

	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Extensions;

	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
	using IxteMex.Common.Ui.ValueConverters;

	/// <summary>
	/// Immutable read-only view of one reserve and its customer; every value is computed once in
	/// the constructor and never changes afterwards.
	/// </summary>
	internal sealed class ReservesIntersectionInfoModel : IReservesIntersectionInfoModel
	{
		private readonly int number;
		private readonly ReserveType type;
		private readonly DateTime begin;
		private readonly DateTime end;
		private readonly TimeSpan duration;
		private readonly string client;
		private readonly string tables;

		public int Number { get { return number; } }

		public ReserveType Type { get { return type; } }

		public DateTime Begin { get { return begin; } }

		public DateTime End { get { return end; } }

		public TimeSpan Duration { get { return duration; } }

		public string Client { get { return client; } }

		public string Tables { get { return tables; } }

		/// <summary>
		/// Both arguments are checked before any field is read, so a null reserve or customer
		/// leaves no half-built object.
		/// </summary>
		public ReservesIntersectionInfoModel(IReserveEntity reserve, ICustomerEntity customer)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (customer == null)
			{
				throw new ArgumentNullException("customer");
			}

			number = reserve.Number;
			// Any reserve without the banquet flag is reported as an ordinary reserve.
			type = reserve.IsBanquet ? ReserveType.Banquet : ReserveType.Reserve;
			begin = reserve.DateTime;
			// End is derived rather than stored; for example, a start of 19:00 with a 2-hour
			// duration gives 21:00.
			end = reserve.DateTime + reserve.Duration;
			duration = reserve.Duration;
			client = customer.NameSurname();
			tables = TableListToStringConverter.Convert(reserve.ReservedTables);
		}
	}
}
