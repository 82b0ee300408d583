using System.Collections.Generic;

using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
	public interface IAlcoholMarkingPluginService
	{
		/// <summary>
		/// Возвращает номенклатуру, которую требуется маркировать.
		/// </summary>
		IReadOnlyCollection<AlcoholMarkingPluginNomenclatureItemDto> GetNomenclature();
	}
}
