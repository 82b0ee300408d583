/*
 * Scale edit model whose members are a subset of IScalesEditModel's, including the same Device and
 * Terminal types, although it does not extend that interface.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using Data = Brarovo.Data;

    public interface INullScalesEditModel : IDisposable, IDeviceItemModel
    {
        string Name { get; set; }

        Data.ScaleDevice Device { get; set; }

        Data.Terminal Terminal { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool IsValidName { get; }

        bool IsValidInput { get; }

        void Save();
    }
}
