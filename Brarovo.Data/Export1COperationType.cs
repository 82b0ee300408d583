namespace Brarovo.Data
{
	using System;

	using Brarovo.Common.Localization;
	using Brarovo.Framework.Data;

	/// <summary>
	/// Тип операции
	/// </summary>
	[EnumClass]
	[DataClass("Export1COperationType")]
	public partial class Export1COperationType : LocalizableName<Export1COperationType> {

		/// <summary>
		/// Several operation types share one document type, such as the five SALES_* revenue and
		/// product entries sharing SALES_DOCUMENT, so DocumentType does not identify an operation
		/// uniquely.
		/// </summary>
		private readonly Brarovo.Data.DocumentType documentType;
		private readonly string       __value;
		private readonly string       __nameResId;

		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType INCOMING_INVOICE_PRODUCTS = new Export1COperationType( "INCOMING_INVOICE_PRODUCTS", Brarovo.Data.DocumentType.INCOMING_INVOICE);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType INCOMING_INVOICE_NDS = new Export1COperationType( "INCOMING_INVOICE_NDS", Brarovo.Data.DocumentType.INCOMING_INVOICE);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType INTERNAL_TRANSFER = new Export1COperationType( "INTERNAL_TRANSFER", Brarovo.Data.DocumentType.INTERNAL_TRANSFER);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType PRODUCTION_DOCUMENT = new Export1COperationType( "PRODUCTION_DOCUMENT", Brarovo.Data.DocumentType.PRODUCTION_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_REVENUE_CASH = new Export1COperationType( "SALES_REVENUE_CASH", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_REVENUE_CREDIT = new Export1COperationType( "SALES_REVENUE_CREDIT", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_REVENUE_CARD = new Export1COperationType( "SALES_REVENUE_CARD", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_REVENUE_PREPAY = new Export1COperationType( "SALES_REVENUE_PREPAY", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_NDS = new Export1COperationType( "SALES_NDS", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType SALES_PRODUCTS = new Export1COperationType( "SALES_PRODUCTS", Brarovo.Data.DocumentType.SALES_DOCUMENT);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType INVENTORY_SURPLUS = new Export1COperationType( "INVENTORY_SURPLUS", Brarovo.Data.DocumentType.INCOMING_INVENTORY);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType INVENTORY_SHORTAGE = new Export1COperationType( "INVENTORY_SHORTAGE", Brarovo.Data.DocumentType.INCOMING_INVENTORY);
		/// <summary>
		/// Указание на локализованное имя перечисления
		/// </summary>
		public static readonly Export1COperationType PRODUCTS_WRITEOFF = new Export1COperationType( "PRODUCTS_WRITEOFF", Brarovo.Data.DocumentType.WRITEOFF_DOCUMENT);

		/// <summary>
		/// The resource key is "EXPORT1COPERATIONTYPE_NAME_" plus the value, for example
		/// EXPORT1COPERATIONTYPE_NAME_SALES_NDS.
		/// </summary>
		private Export1COperationType( 
			string __value

			, Brarovo.Data.DocumentType documentType
		) {
			// The string value is the wire identifier that Parse matches; it must stay identical
			// to the constant's case label.
			this.__value = __value;
			__nameResId = "EXPORT1COPERATIONTYPE_NAME_" + __value;
			this.documentType = documentType;
		}

		/// <summary> Разобрать возвращаемое сервером значение в <see cref="Export1COperationType"/>. </summary>
		public static Export1COperationType Parse( string value) {
			// Each new constant needs a case here and an entry in VALUES; otherwise Parse throws
			// ArgumentException on a valid name.
			switch ( value) {
				case "INCOMING_INVOICE_PRODUCTS": return INCOMING_INVOICE_PRODUCTS;
				case "INCOMING_INVOICE_NDS": return INCOMING_INVOICE_NDS;
				case "INTERNAL_TRANSFER": return INTERNAL_TRANSFER;
				case "PRODUCTION_DOCUMENT": return PRODUCTION_DOCUMENT;
				case "SALES_REVENUE_CASH": return SALES_REVENUE_CASH;
				case "SALES_REVENUE_CREDIT": return SALES_REVENUE_CREDIT;
				case "SALES_REVENUE_CARD": return SALES_REVENUE_CARD;
				case "SALES_REVENUE_PREPAY": return SALES_REVENUE_PREPAY;
				case "SALES_NDS": return SALES_NDS;
				case "SALES_PRODUCTS": return SALES_PRODUCTS;
				case "INVENTORY_SURPLUS": return INVENTORY_SURPLUS;
				case "INVENTORY_SHORTAGE": return INVENTORY_SHORTAGE;
				case "PRODUCTS_WRITEOFF": return PRODUCTS_WRITEOFF;
				default: throw new ArgumentException( "Undefined enum constant:" + value);
			}
		}

		/// <summary> Возвращает все значения <see cref="Export1COperationType"/> в определенном порядке. </summary>
		public static Export1COperationType[] VALUES {
			get {
				// This list has 13 entries in declaration order; a new array is returned on each
				// call.
				return new Export1COperationType[] { INCOMING_INVOICE_PRODUCTS, INCOMING_INVOICE_NDS, INTERNAL_TRANSFER, PRODUCTION_DOCUMENT, SALES_REVENUE_CASH, SALES_REVENUE_CREDIT, SALES_REVENUE_CARD, SALES_REVENUE_PREPAY, SALES_NDS, SALES_PRODUCTS, INVENTORY_SURPLUS, INVENTORY_SHORTAGE, PRODUCTS_WRITEOFF};
			}
		}

		public string _Value {
			get { return __value;}
		}

		public override string NameResId {
			get { return __nameResId; }
		}

		/// <summary>
		/// DocumentType is fixed when the instance is created and has no setter.
		/// </summary>
		public Brarovo.Data.DocumentType DocumentType {
			get { return documentType; }
		}
	}
}
