using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Статус регистрации
	/// </summary> 
	[DataClass("BraratroBizRegistrationStatus")]
    public enum BraratroBizRegistrationStatus
    {
		/// <summary>Успешная регистрация</summary> 
		REGISTRATION_SUCCESS = 0,
		/// <summary>Неизвестная ошибка</summary> 
		UNKNOWN = 1,
		/// <summary>Неверный пароль</summary> 
		INVALID_PASSWORD_FOR_EXISTING_USER = 2,
		/// <summary>Неверно задана валюта</summary> 
		UNSUPPORTED_CURRENCY = 3,
		/// <summary>Организация с таким именем уже существует</summary> 
		DUPLICATE_ORGANIZATION_NAME = 4,
	}
}
