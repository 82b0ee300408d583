/*
 * Defines an update progress model whose only setting is cancel button visibility.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IUpdateProgressModel : IDisposable
	{
		bool IsCancelButtonVisible { get; set; }
	}
}
