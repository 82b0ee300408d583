using System;
using Brarovo.Framework.Src;

namespace Brarovo.CashServer.Services.Licensing
{
	/// <summary>
	/// Информация об использовании синглтонального модуля.
	/// </summary>
	internal sealed class SingularModuleUsageInfo
	{
		public SingularModuleUsageInfo()
		{
			RefCount = 0;
			// Starting at the oldest time makes IdleTime very large before the first Release, so a
			// never-used module counts as long idle.
			lastUsageTime = TimeStamp.GetOldestTime();
		}

		/// <summary>
		/// Количество подключений, использующих модуль.
		/// </summary>
		public int RefCount { get; private set; }

		/// <summary>
		/// Время простоя модуля с последнего его использования (с последнего убавления счетчика использования).
		/// </summary>
		public TimeSpan IdleTime { get { return TimeStamp.Now() - lastUsageTime; } }

		/// <summary>
		/// Увеличить счетчик использования.
		/// </summary>
		public void AddRef()
		{
			RefCount++;
		}

		/// <summary>
		/// Уменьшить счетчик использования.
		/// </summary>
		public void Release()
		{
			// Guards against a negative count; a Release without a matching AddRef throws and
			// leaves both the count and the idle time unchanged.
			if (RefCount == 0)
				throw new InvalidOperationException("RefCount is zero.");
			RefCount--;
			// Idle time restarts on every Release, even when other connections still hold the
			// module.
			lastUsageTime = TimeStamp.Now();
		}

		/// <summary>
		/// Время последнего использования (последнего убавления ссылочного счетчика).
		/// </summary>
		private TimeStamp lastUsageTime;
	}
}
