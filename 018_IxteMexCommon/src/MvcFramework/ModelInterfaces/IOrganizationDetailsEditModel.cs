using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для таба организаций в контролах возврата/пречека</summary>
	public interface IOrganizationDetailsEditModel : IDisposable
	{
		/// <summary>
		/// Разрешение на показ кнопки "Посмотреть всех клиентов"
		/// </summary>
		bool CanShowCustomersButton { get; }

		/// <summary>Выбранный клиент, привязанный ко всему возврату \ предчеку</summary>
		ICustomerModel Customer { get; set; }

		/// <summary>
		/// Gates confirmation until the entered organization data is valid.
		/// </summary>
		bool IsValidInput { get; }
	}
}
