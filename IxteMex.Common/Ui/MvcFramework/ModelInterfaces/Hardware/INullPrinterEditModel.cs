/*
 * Printer edit model whose members are a subset of IPrinterEditModel's, with the same names and
 * types, although it does not extend that interface.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using Data = Brarovo.Data;

    public interface INullPrinterEditModel : IDeviceItemModel, IDisposable
    {
        string Name { get; set; }

        Data.AgentDevice Device { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool IsValidName { get; }

        bool IsValidInput { get; }

        void Save();
    }
}
