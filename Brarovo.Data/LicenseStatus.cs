using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Статус лицензии
	/// </summary> 
	[DataClass("LicenseStatus")]
    public enum LicenseStatus
    {
		/// <summary> 
		/// Лицензия не предоставлена
		/// </summary> 
		MISSED = 0,
		/// <summary> 
		/// Все в порядке
		/// </summary> 
		OK = 1,
		/// <summary> 
		/// Повреждена
		/// </summary> 
		CORRUPTED = 2,
		/// <summary> 
		/// Отсутствует корректная лицензия
		/// </summary> 
		NOT_VALID = 3,
		/// <summary> 
		/// Истек срок лицензии
		/// </summary> 
		EXPIRED = 4,
	}
}
