/*
 * Debug settings: test magnetic track data keyed by string, window mode, an auto-login user name,
 * a debug flag, nullable per-feature regional overrides, and Save.
 */
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;
using MagnetTrackData = Brarovo.Framework.Common.CardProcessor.MagnetTrackData;

namespace Brarovo.CashServer.Services.Core
{
	public interface ICashServerDebugConfig
	{
		IReadOnlyDictionary<string, MagnetTrackData> Cards { get; }
		bool WindowMode { get; }
		string AutoLoginUserName { get; }
		bool DebugMode { get; }

		bool? IsRegionalFeatureAllowed(RegionalFeatureId feature);

		void Save();
	}
}
