using System;


namespace Brarovo.Data
{
	/// <summary>
	/// Статус события на списание
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisUnsealEventStatus")]
	[Brarovo.Framework.Data.EnumClass]
	public class EgaisUnsealEventStatus : Brarovo.Common.Localization.LocalizableName<EgaisUnsealEventStatus>
	{
	

		/// <summary>
		/// Новый документ. Обработка новых документов приходится на первые 30 минут после их создания.
		/// </summary>
		public static readonly EgaisUnsealEventStatus NEW = new EgaisUnsealEventStatus("NEW", isError: false, shouldProcess: true, mayRenew: false);
		
		/// <summary>
		/// Документ, для обработки которого по каким-либо причинам не хватило времени.
		/// </summary>
		public static readonly EgaisUnsealEventStatus EXPIRED = new EgaisUnsealEventStatus("EXPIRED", isError: false, shouldProcess: false, mayRenew: true);
		
		/// <summary>
		/// Документ, который не удалось обработать, но при котором есть ограниченное количество попыток обработки.
		/// </summary>
		public static readonly EgaisUnsealEventStatus TRY_AGAIN = new EgaisUnsealEventStatus("TRY_AGAIN", isError: true, shouldProcess: true, mayRenew: false);
		
		/// <summary>
		/// Документ, на котором было превышено допустимое количество попыток обработки. Счетчик превышения обнуляется
		/// при повторе обработки с нуля.
		/// </summary>
		public static readonly EgaisUnsealEventStatus ERROR = new EgaisUnsealEventStatus("ERROR", isError: true, shouldProcess: false, mayRenew: true);
		
		/// <summary>
		/// Документ, который был успешно обработабн.
		/// </summary>
		public static readonly EgaisUnsealEventStatus PROCESSED = new EgaisUnsealEventStatus("PROCESSED", isError: false, shouldProcess: false, mayRenew: false);

	
		/// <summary>
		/// Same flag layout as EgaisSaleEventStatus. The constants are set up identically, but the
		/// two types are separate and are not interchangeable.
		/// </summary>
		private readonly bool isError;
		private readonly bool shouldProcess;
		private readonly bool mayRenew;
		
		private readonly string __value;
		private readonly string __nameResId;
		
		/// <summary>
		/// Private, so identity comparison of the constants is valid. The resource id is built as
		/// in the sale status, e.g. "EGAISUNSEALEVENTSTATUS_NAME_ERROR".
		/// </summary>
		private EgaisUnsealEventStatus(string __value, bool isError, bool shouldProcess, bool mayRenew)
		{
			this.__value = __value;
			this.__nameResId = "EGAISUNSEALEVENTSTATUS_NAME_" + __value;
			this.isError = isError;
			this.shouldProcess = shouldProcess;
			this.mayRenew = mayRenew;
		}
	
		/// <summary>
		/// Case-sensitive; unknown values and null throw ArgumentException instead of returning a
		/// default.
		/// </summary>
		public static EgaisUnsealEventStatus Parse(string value)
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
		/// Allocated per call; iterating it in a loop creates a new array each time.
		/// </summary>
		public static EgaisUnsealEventStatus[] VALUES
		{
			get
			{
				return new EgaisUnsealEventStatus[]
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
		/// True for NEW and TRY_AGAIN only; ERROR and EXPIRED need MayRenew to re-enter processing.
		/// </summary>
		public bool ShouldProcess
		{
			get
			{
				return shouldProcess;
			}
		}
		
		public bool MayRenew
		{
			get
			{
				return mayRenew;
			}
		}
	}
}
