/*
 * Declares a minimal printer editor: name, device record, button visibility flags, validation
 * flags and Save.
 */
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface INullPrinterEditModel: IDeviceItemModel
	{
		string Name { get; set; }

		AgentDevice Device { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidInput { get; }

		void Save();
	}
}
