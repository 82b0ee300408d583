using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Session duration limits for the front.
	/// </summary>
	public interface IFrontSessionsProperties : IServerEntity {
		/// <summary>
		/// Default limit used for roles absent from MaximumSessionDurationForRole.
		/// </summary>
		TimeSpan MaximumSessionDuration { get; }

		/// <summary>
		/// Максимальная продолжительность сессии для роли
		/// </summary>
		IDictionary<IRole, TimeSpan> MaximumSessionDurationForRole { get; }
	}
}
