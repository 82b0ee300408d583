/*
 * Defines a shutdown screen model that carries one settable information string.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IShutdownScreenModel : IDisposable
	{
		string Information { get; set; }
	}
}
