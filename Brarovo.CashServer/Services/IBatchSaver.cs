using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Отложенное сохранение сущностей.
	/// </summary>
	public interface IBatchSaver : IDisposable
	{
		/// <summary>
		/// Положить в сессию.
		/// </summary>
		void Save(IFrontEntity entity);
	}
}
