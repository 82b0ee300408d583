using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Расходный документ-основание, создаваемый при списании по сборочной карте
	/// </summary>
	[DataClass("AbstractAssemblyWriteoffOutgoingDocument")]
	public abstract class AbstractAssemblyWriteoffOutgoingDocument : AbstractOutgoingDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument
	{
		/// <summary>
		/// Признак корректности документа
		/// </summary>
		[HasDefaultValue]
		private bool? isCorrected = false;
		/// <summary>
		/// Nullable flags default to false or true, not null, so a fresh document has a definite
		/// value; the persistence layer can still load null.
		/// </summary>
		public bool? IsCorrected
		{
			get { return this.isCorrected; }
			set { this.isCorrected = value; }
		}

		/// <summary>
		/// ID операционного дня
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private Guid? operationalDayId;
		[Obsolete("Deprecated in Java code")]
		public Guid? OperationalDayId
		{
			get { return this.operationalDayId; }
			set { this.operationalDayId = value; }
		}

		/// <summary>
		/// Признак авто-документа (true - автоматический документ, false - ручной)
		/// </summary>
		[HasDefaultValue]
		private bool? isAutomatic = false;
		public bool? IsAutomatic
		{
			get { return this.isAutomatic; }
			set { this.isAutomatic = value; }
		}

		/// <summary>
		/// ID смены
		/// </summary>
		private Guid? sessionId;
		public Guid? SessionId
		{
			get { return this.sessionId; }
			set { this.sessionId = value; }
		}

		/// <summary>
		/// Признак редактирования (true - доступно, false - запрещено)
		/// </summary>
		[HasDefaultValue]
		private bool? editable = true;
		public bool? Editable
		{
			get { return this.editable; }
			set { this.editable = value; }
		}

		/// <summary>
		/// Флаг, указывающий, что документ пересчитан в себестоимости на момент создания
		/// </summary>
		[HasDefaultValue]
		private bool recalculateSumByCost;
		/// <summary>
		/// Unlike the nullable flags above this is a plain bool, so it can never be null and
		/// defaults to false.
		/// </summary>
		public bool RecalculateSumByCost
		{
			get { return this.recalculateSumByCost; }
			set { this.recalculateSumByCost = value; }
		}

		/// <summary>
		/// Параметры ценообразования при пересчете документа в себестоимости
		/// </summary>
		private PricingParameters pricingParameters;
		public PricingParameters PricingParameters
		{
			get { return this.pricingParameters; }
			set { this.pricingParameters = value; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected AbstractAssemblyWriteoffOutgoingDocument()
		{
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractAssemblyWriteoffOutgoingDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, Account revenueAccount, Account revenueDebitAccount, Account accountTo, Account discountsAccount)
			: base(id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount)
		{ }

		/// <summary>
		/// The short constructor leaves status, supplier and all accounts unset, and they stay null
		/// until assigned.
		/// </summary>
		protected AbstractAssemblyWriteoffOutgoingDocument(Guid id, DateTime dateIncoming, string documentNumber)
			: base(id, dateIncoming, documentNumber)
		{ }
	}
}
