/*
 * Defines one button entry with its name, enabled and selected flags and an action, and in the
 * generic form the object it carries.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons
{
	public interface IButtonItemModel
	{
		string Name { get; set; }
		
		bool Enabled { get; set; }

		bool Selected { get; set; }

		Action Action { get; }
	}

	public interface IButtonItemModel<TObj> : IButtonItemModel
	{
		TObj Object { get; }
	}
}
