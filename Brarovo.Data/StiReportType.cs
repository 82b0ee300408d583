/*
 * Enum-like class listing the kinds of template that StiReportTemplate can hold. Each of the ten
 * kinds is a shared static instance with a value string and a name resource id derived from it.
 * The private constructor keeps these the only instances, so comparing references is enough to
 * compare kinds. Parse turns a stored value string back into the instance. VALUES gives all kinds
 * in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "StiReportType" )]
	[EnumClass]
	public class StiReportType : LocalizableName<StiReportType>
	{
		/// <summary>
		/// Declaration order here is the order VALUES returns; Parse and VALUES must both be
		/// updated when a kind is added.
		/// </summary>
		public readonly static StiReportType DELIVERY_INVOICE =
			new StiReportType( "DELIVERY_INVOICE" );

		public readonly static StiReportType COURIER_ROUTE_LIST =
			new StiReportType( "COURIER_ROUTE_LIST" );

		public readonly static StiReportType VAT_INVOICE =
			new StiReportType( "VAT_INVOICE" );

		public readonly static StiReportType TORG_12 =
			new StiReportType( "TORG_12" );

		public readonly static StiReportType COOKING_COMPLETE_STICKER =
			new StiReportType( "COOKING_COMPLETE_STICKER" );

		public readonly static StiReportType DELIVERY_STICKER =
			new StiReportType( "DELIVERY_STICKER" );

		public readonly static StiReportType DELIVERY_STICKER_FOR_REGULAR_ORDER =
			new StiReportType( "DELIVERY_STICKER_FOR_REGULAR_ORDER" );

		public readonly static StiReportType PRICE_TICKET =
			new StiReportType( "PRICE_TICKET" );

		public readonly static StiReportType INVOICE_BILL =
			new StiReportType( "INVOICE_BILL" );

		public readonly static StiReportType VAT_INVOICE_SHORTENED =
			new StiReportType( "VAT_INVOICE_SHORTENED" );

		private readonly string __value;
		private readonly string __nameResId;
		/// <summary>
		/// Prefixes the value string to form the resource id; VAT_INVOICE_SHORTENED becomes
		/// "STIREPORTTYPE_NAME_VAT_INVOICE_SHORTENED".
		/// </summary>
		private StiReportType( string __value )
		{
			this.__value = __value;
			this.__nameResId = "STIREPORTTYPE_NAME_" + __value;

		}
		public string _Value
		{
			get
			{
				return __value;
			}
		}
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
		/// <summary>
		/// Whole-string, case-sensitive match, so "VAT_INVOICE" and "VAT_INVOICE_SHORTENED" resolve
		/// to different instances and a prefix alone never matches. Null or unknown input falls to
		/// the default branch.
		/// </summary>
		public static StiReportType Parse( string value )
		{
			switch( value )
			{
				case "DELIVERY_INVOICE":
					return DELIVERY_INVOICE;
				case "COURIER_ROUTE_LIST":
					return COURIER_ROUTE_LIST;
				case "VAT_INVOICE":
					return VAT_INVOICE;
				case "TORG_12":
					return TORG_12;
				case "COOKING_COMPLETE_STICKER":
					return COOKING_COMPLETE_STICKER;
				case "DELIVERY_STICKER":
					return DELIVERY_STICKER;
				case "DELIVERY_STICKER_FOR_REGULAR_ORDER":
					return DELIVERY_STICKER_FOR_REGULAR_ORDER;
				case "PRICE_TICKET":
					return PRICE_TICKET;
				case "INVOICE_BILL":
					return INVOICE_BILL;
				case "VAT_INVOICE_SHORTENED":
					return VAT_INVOICE_SHORTENED;
				default:
					// The exception message includes the rejected string.
					throw new ArgumentException( "Undefined enum constant:" + value );
			}

		}

		/// <summary>
		/// Allocates a new ten-element array on each read, so callers can sort or modify it freely.
		/// </summary>
		public static StiReportType[] VALUES
		{
			get
			{
				return new[]{DELIVERY_INVOICE, COURIER_ROUTE_LIST, VAT_INVOICE, TORG_12, COOKING_COMPLETE_STICKER, DELIVERY_STICKER, DELIVERY_STICKER_FOR_REGULAR_ORDER, PRICE_TICKET, INVOICE_BILL, VAT_INVOICE_SHORTENED};
			}
		}
	}
}
