using Brarovo.Common.Localization;

namespace Brarovo.Data
{
	/// <summary>
	/// Источник адреса сервера braratroCard
	/// </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard51PosServerLocation")]
	[Brarovo.Framework.Data.EnumClass]
	public class BraratroCard51PosServerLocation : LocalizableName<BraratroCard51PosServerLocation>
	{
		/// <summary>С главного кассового аппарата</summary>
		public static readonly BraratroCard51PosServerLocation MAIN_CASH_REGISTER = new BraratroCard51PosServerLocation("MAIN_CASH_REGISTER");
		/// <summary>Не обязательно то же самое, что общий сервер (settings.mainServerAddress).</summary>
		public static readonly BraratroCard51PosServerLocation SERVER = new BraratroCard51PosServerLocation("SERVER");
		/// <summary>Задается оператором</summary>
		public static readonly BraratroCard51PosServerLocation MANUAL = new BraratroCard51PosServerLocation("MANUAL");

		/// <summary> Парсинг из строкового значения </summary> 
		public static BraratroCard51PosServerLocation Parse(string value)
		{
			// Matching is exact and case-sensitive; any other string, including null, leads to the
			// default branch.
			switch(value)
			{
				case "MAIN_CASH_REGISTER":
					return MAIN_CASH_REGISTER;
				case "SERVER":
					return SERVER;
				case "MANUAL":
					return MANUAL;
				default:
					// Unknown values throw rather than map to a fallback constant.
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary> Список констант </summary>
		public static BraratroCard51PosServerLocation[] VALUES
		{
			get
			{
				// A new array is built on each call, so callers cannot change the shared set of
				// constants.
				return
					new BraratroCard51PosServerLocation[]
					{
						MAIN_CASH_REGISTER,
						SERVER,
						MANUAL
					};
			}
		}

		private readonly string __value;
		private readonly string __nameResId;

		/// <summary>
		/// The constructor is private, so the three static fields are the only instances and
		/// reference comparison works.
		/// </summary>
		private BraratroCard51PosServerLocation(string __value)
		{
			this.__value = __value;
			// The resource id is built from a prefix plus the value; for example SERVER gives
			// IIKOCARD51POSSERVERLOCATION_NAME_SERVER.
			this.__nameResId = "IIKOCARD51POSSERVERLOCATION_NAME_" + __value;
		}

		/// <summary> Строковое значение </summary>
		public string _Value { get { return __value; } }
		/// <summary> Код ресурса с локализованным именем </summary>
		public override string NameResId { get { return __nameResId; } }
	}
}
