/*
 * Cash register and fiscal module identifiers, with nullable module activation and expiration
 * dates.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Device
{
	public interface ICashRegisterRuntimeInfo
	{
		string SerialNumber { get; }
		string RegistrationNumber { get; }
		string FiscalModuleSerialNumber { get; }
		DateTime? FiscalModuleActivationDate { get; }
		DateTime? FiscalModuleExpirationDate { get; }
	}
}
