/*
 * Lists the outcome kinds of a whole request as an enum-like class of five shared instances,
 * WITHOUT_ERROR included. Each instance carries a string value, a numeric Id and a localization
 * resource key. AssignCouriersToOrdersResponseDto and CourierComeBackTimeDto each hold one of them
 * next to an error text.
 */
using System;
using System.Data.Linq.Mapping;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data{
	/// <summary>
	///   Тип ошибки результата выполнения операции вообще
	/// </summary>
	[DataClass("RequestErrorType")]
	[EnumClass]
	public class RequestErrorType : LocalizableName<RequestErrorType> {

		private readonly int id;
		private readonly string __value;
		private readonly string __nameResId;

		private RequestErrorType( string __value, int id ) {
			this.__value = __value;
			this.__nameResId = "REQUESTERRORTYPE_NAME_" + __value;
			this.id = id;
		}

		/// <summary>
		/// Id 0 marks success. A response field of this type that was never assigned is null rather
		/// than WITHOUT_ERROR, because class fields default to null.
		/// </summary>
		public static readonly RequestErrorType WITHOUT_ERROR = new RequestErrorType("WITHOUT_ERROR", 0);

		public static readonly RequestErrorType INTERNAL_ERROR = new RequestErrorType("INTERNAL_ERROR", 1);

		public static readonly RequestErrorType LICENSE_ERROR = new RequestErrorType("LICENSE_ERROR", 2);

		public static readonly RequestErrorType DATA_FORMAT_ERROR = new RequestErrorType("DATA_FORMAT_ERROR", 3);

		public static readonly RequestErrorType CANNOT_GEOCODING = new RequestErrorType("CANNOT_GEOCODING", 4);

		/// <summary>
		/// Matching is exact and case-sensitive; unknown or null input throws an ArgumentException
		/// that names the value.
		/// </summary>
		public static RequestErrorType Parse(string value) {
			switch(value) {
			case "WITHOUT_ERROR": return WITHOUT_ERROR;
			case "INTERNAL_ERROR": return INTERNAL_ERROR;
			case "LICENSE_ERROR": return LICENSE_ERROR;
			case "DATA_FORMAT_ERROR": return DATA_FORMAT_ERROR;
			case "CANNOT_GEOCODING": return CANNOT_GEOCODING;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static RequestErrorType[] VALUES{ 
			get { return new RequestErrorType[]{ WITHOUT_ERROR, INTERNAL_ERROR, LICENSE_ERROR, DATA_FORMAT_ERROR, CANNOT_GEOCODING }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string NameResId {
			get { return __nameResId; }
		}

		/// <summary>
		///   Идентификатор.
		/// </summary>
		public int Id {
			get { return id; }
		}
	}
}
