/*
 * Declares a parameterless service call that returns the alcohol-marking plugin nomenclature as a
 * list of DTO items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
	public interface IAlcoholMarkingPluginService
	{
		IServiceMethodCall<List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature();
		void GetNomenclature(AsyncErrorHandler errorHandler, Action<List<AlcoholMarkingPluginNomenclatureItemDto>> resultHandler);
		Task<List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature(object asyncState, TimeSpan? requestTimeout = null);
	}
}
