/*
 * Disposable edit model for an external scale: a name, an autorun flag, a Data.ScaleDevice and
 * Data.Terminal, a CustomSettings list, two button visibility flags, read-only validity flags and
 * Save. Unlike IScalesEditModel, it carries no connection fields.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.Generic;
    using Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;
    using Data = Brarovo.Data;

    public interface IExternalScalesEditModel : IDisposable, IDeviceItemModel
    {
        string Name { get; set; }

        bool Autorun { get; set; }

        Data.ScaleDevice Device { get; set; }

        List<CustomSetting> CustomSettings { get; set; }

        Data.Terminal Terminal { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool IsValidName { get; }

        bool IsValidInput { get; }

        void Save();
    }
}
