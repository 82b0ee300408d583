using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary> 
	/// Результат получения лицензии бэком
	/// </summary> 
	[DataClass("LicenseConnectionResultType")]
    public enum LicenseConnectionResultType
    {
		/// <summary> 
		/// Успех
		/// </summary> 
		SUCCESS = 0,
		/// <summary> 
		/// Лицензия не предоставлена
		/// </summary> 
		UNLICENSED = 1,
		/// <summary> 
		/// Истек срок лицензии
		/// </summary> 
		EXPIRED = 2,
		/// <summary> 
		/// Нет подходящих лицензий
		/// </summary> 
		EXCEEDED = 3,
	}
}
