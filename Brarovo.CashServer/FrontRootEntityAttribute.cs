using System;

using Brarovo.Data;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Помечает класс, как класс, соответствующий фронтовой сущности. 
	/// Для таких сущностей на сервер кафе устанавливаются ограничения на изменение части свойств.
	/// Локальные изменения свойств сущности, описанных в этом атрибуте, не загружаются в rms.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FrontRootEntityAttribute : Attribute
	{
		/// <summary>
		/// Данные сущности неизменяемы.
		/// </summary>
		public Boolean IsImmutable { get; set; }
		/// <summary>
		/// Данные сущности постоянны и не зависят от localId.
		/// </summary>
		public Boolean IsConstant { get; set; }
		/// <summary>
		/// Данные сущности могут быть обновлены с этой сущности.
		/// </summary>
		public Boolean IsUpgradable { get; set; }
	}
}
