using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.CardProcessor.Processors.PreProcessors;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Используется для обогащения трек-данных по различным представлениям на диске
	/// </summary>
	public interface IPreProcessor
	{
		/// <summary>
		/// Enriches magnetic track data; Processors lists the processor types to use.
		/// </summary>
		IList<Type> Processors { get; }

		/// <summary>
		/// Returns track data; the input may not be the object returned.
		/// </summary>
		MagnetTrackData ProcessTrackData(MagnetTrackData trackData);
	}
}
