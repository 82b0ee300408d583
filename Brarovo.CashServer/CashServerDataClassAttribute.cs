using System;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Помечает класс, как класс, соответствующий локальной серверной сущности.
	/// Локальные сущности CashServer синхронизируются с другими CashServer и не свзаны с сущностями БД фронта.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CashServerDataClassAttribute : Attribute
	{
	}
}
