extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Информация о местном налоге.
	/// </summary>
	[Serializable]
	sealed class LocalTaxInfo : ILocalTaxInfo, ISerializable
	{
		public LocalTaxInfo()
		{
		}

		/// <summary>
		/// Наименование местного налога.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Подлежит ли включению в цену товара.
		/// </summary>
		public bool IsIncludedInPrice { get; set; }

		/// <summary>
		/// Сумма налога.
		/// </summary>
		public decimal Sum { get; set; }

		/// <summary>
		/// Процент местного налога.
		/// </summary>
		public decimal Percent { get; set; }

		/// <summary>
		/// Сумма НДС местного налога.
		/// </summary>
		public decimal? VatSum { get; set; }

		/// <summary>
		/// Процент НДС местного налога.
		/// </summary>
		public decimal? VatPercent { get; set; }

		/// <summary>
		/// Used only by the formatter; VatSum and VatPercent are nullable, so they are read through
		/// GetValue rather than GetDecimal to keep a missing VAT as null instead of zero.
		/// </summary>
		private LocalTaxInfo(SerializationInfo info, StreamingContext context)
		{
			Name = info.GetString("Name");
			IsIncludedInPrice = info.GetBoolean("IsIncludedInPrice");
			Sum = info.GetDecimal("Sum");
			Percent = info.GetDecimal("Percent");
			VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
			VatPercent = (decimal?)info.GetValue("VatPercent", typeof(decimal?));
		}

		/// <summary>
		/// Only code with the serialization-formatter permission may call this directly.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			// Key names here are the wire contract with the constructor above and must change
			// together with it.
			info.AddValue("Name", Name);
			info.AddValue("IsIncludedInPrice", IsIncludedInPrice);
			info.AddValue("Sum", Sum);
			info.AddValue("Percent", Percent);
			info.AddValue("VatSum", VatSum);
			info.AddValue("VatPercent", VatPercent);
		}
	}
}
