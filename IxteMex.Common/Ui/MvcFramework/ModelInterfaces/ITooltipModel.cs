/*
 * Defines a tooltip model that exposes the WPF element it belongs to.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface ITooltipModel
	{
		FrameworkElement Sender { get; }
	}
}
