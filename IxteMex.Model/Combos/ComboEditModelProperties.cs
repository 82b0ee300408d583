/*
 * Exposes ComboEditModel's SelectedStep dependency property through an interface, so callers need
 * not reference the concrete model.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

namespace IxteMex.Model.Combos
{
	internal sealed class ComboEditModelProperties : IComboEditModelProperties
	{
		public DependencyProperty SelectedStep => ComboEditModel.SelectedStepProperty;
	}
}
