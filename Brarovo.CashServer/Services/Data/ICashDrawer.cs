using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Запись об кассе
	/// </summary>
	public interface ICashDrawer : IAgentDevice
	{
		/// <summary>
		/// Имя кассы
		/// </summary>
		string Name { get; }

	}
}
