using System;


namespace Brarovo.Data
{
	/// <summary>
	/// Статус документа саморегитсрации с чеком, в котором есть непросчитанные марки.
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisSaleEventStatus")]
	[Brarovo.Framework.Data.EnumClass]
	public class EgaisSaleEventStatus : Brarovo.Common.Localization.LocalizableName<EgaisSaleEventStatus>
	{
	
		/// <summary>
		/// Новый документ. Обработка новых документов приходится на первые 30 минут после их создания.
		/// </summary>
		public static readonly EgaisSaleEventStatus NEW = new EgaisSaleEventStatus("NEW", isError: false, shouldProcess: true, mayRenew: false);
		
		/// <summary>
		/// Документ, для обработки которого по каким-либо причинам не хватило времени.
		/// </summary>
		public static readonly EgaisSaleEventStatus EXPIRED = new EgaisSaleEventStatus("EXPIRED", isError: false, shouldProcess: false, mayRenew: true);
		
		/// <summary>
		/// Документ, который не удалось обработать, но при котором есть ограниченное количество попыток обработки.
		/// </summary>
		public static readonly EgaisSaleEventStatus TRY_AGAIN = new EgaisSaleEventStatus("TRY_AGAIN", isError: true, shouldProcess: true, mayRenew: false);
		
		/// <summary>
		/// Документ, на котором было превышено допустимое количество попыток обработки. Счетчик превышения обнуляется
		/// при повторе обработки с нуля.
		/// </summary>
		public static readonly EgaisSaleEventStatus ERROR = new EgaisSaleEventStatus("ERROR", isError: true, shouldProcess: false, mayRenew: true);
		
		/// <summary>
		/// Документ, который был успешно обработабн.
		/// </summary>
		public static readonly EgaisSaleEventStatus PROCESSED = new EgaisSaleEventStatus("PROCESSED", isError: false, shouldProcess: false, mayRenew: false);

	
	
		/// <summary>
		/// Flags fixed per constant at construction; callers read them instead of comparing against
		/// specific constants.
		/// </summary>
		private readonly bool isError;
		private readonly bool shouldProcess;
		private readonly bool mayRenew;
		
		private readonly string __value;
		private readonly string __nameResId;
		
		/// <summary>
		/// Private, so the five static fields are the only instances and comparing by reference is
		/// enough. The resource id is built from the value, e.g. "NEW" gives
		/// "EGAISSALEEVENTSTATUS_NAME_NEW".
		/// </summary>
		private EgaisSaleEventStatus(string __value, bool isError, bool shouldProcess, bool mayRenew)
		{
			this.__value = __value;
			this.__nameResId = "EGAISSALEEVENTSTATUS_NAME_" + __value;
			this.isError = isError;
			this.shouldProcess = shouldProcess;
			this.mayRenew = mayRenew;
		}
	
		/// <summary>
		/// Matching is exact and case-sensitive; "new", null or an unknown string throws
		/// ArgumentException.
		/// </summary>
		public static EgaisSaleEventStatus Parse(string value)
		{
			switch (value)
			{
				case "NEW": return NEW;
				case "EXPIRED": return EXPIRED;
				case "TRY_AGAIN": return TRY_AGAIN;
				case "ERROR": return ERROR;
				case "PROCESSED": return PROCESSED;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Returns a new array on every call, so callers may change it without affecting the
		/// constants.
		/// </summary>
		public static EgaisSaleEventStatus[] VALUES
		{
			get
			{
				return new EgaisSaleEventStatus[]
				{
					NEW, EXPIRED, TRY_AGAIN, ERROR, PROCESSED};
			}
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

		public bool IsError
		{
			get
			{
				return isError;
			}
		}
		
		/// <summary>
		/// True only for NEW and TRY_AGAIN.
		/// </summary>
		public bool ShouldProcess
		{
			get
			{
				return shouldProcess;
			}
		}
		
		/// <summary>
		/// True only for EXPIRED and ERROR, the two states a document can be restarted from.
		/// </summary>
		public bool MayRenew
		{
			get
			{
				return mayRenew;
			}
		}
	}
}
