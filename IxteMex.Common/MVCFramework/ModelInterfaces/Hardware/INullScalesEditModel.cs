/*
 * Declares a minimal disposable scales editor: name, device record and terminal, button visibility
 * flags, name and input validation, and Save.
 */
using System;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface INullScalesEditModel: IDisposable, IDeviceItemModel
	{
		string Name { get; set; }

		ScaleDevice Device { get; set; }

		Terminal Terminal { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidInput { get; }

		void Save();
	}
}
