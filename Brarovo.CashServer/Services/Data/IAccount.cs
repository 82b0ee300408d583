using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Счет
	/// </summary>
	public interface IAccount :
		IServerEntity,
		IRootEntity
	{
		/// <summary>
		/// Имя
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Тип счета
		/// </summary>
		AccountType Type { get; }

		/// <summary>
		/// Родительский счет
		/// </summary>
		IAccount Parent { get; }
	}
}
