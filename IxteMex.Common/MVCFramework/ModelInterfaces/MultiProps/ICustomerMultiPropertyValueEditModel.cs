using IxteMex.Common.CustomControls;
namespace IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps
{
	/// <summary>
	/// Запись редактируемого многозначного свойства
	/// </summary>
	public interface ICustomerMultiPropertyValueEditModel
	{
		/// <summary>
		/// Значение
		/// </summary>
		string Value { get; set; }

		/// <summary>
		/// Признак главного значения
		/// </summary>
		bool IsMain { get; set; }

		/// <summary>
		/// Выбор записи в режиме выбора из существующих значений
		/// </summary>
		bool IsSelected { get; set; }

		/// <summary>
		/// Признак возможности редактирования записи
		/// </summary>
		bool CanEditRecords { get; set; }
	}
}
