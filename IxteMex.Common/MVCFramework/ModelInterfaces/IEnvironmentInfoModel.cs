/*
 * Exposes one read-only server availability flag behind a disposable contract.
 */
using System;


namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IEnvironmentInfoModel : IDisposable
	{
		bool IsServerAvailable { get; }
	}
}
