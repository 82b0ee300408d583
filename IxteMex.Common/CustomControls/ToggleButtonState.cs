/*
 * Holds caption, checked flag and image for an IPluginToggleButton. Only the constructor and
 * DoAndUpdateState can change these values.
 */
using System;
using System.ComponentModel.Design;
using Brarovo.CashServer.Services.Api.Buttons;

namespace IxteMex.Common.CustomControls
{
    public class ToggleButtonState
    {
        /// <summary>
        /// With this constructor IsValid stays false and the three values keep their defaults until
        /// an update succeeds.
        /// </summary>
        public ToggleButtonState(IPluginToggleButton source)
        {
            Source = source;
        }

        public ToggleButtonState(IPluginToggleButton source, string caption, bool isChecked, string image)
            : this(source)
        {
            Caption = caption;
            IsChecked = isChecked;
            Image = image;

            IsValid = true;
        }

        public IPluginToggleButton Source { get; }
        public string Caption { get; private set; }
        public bool IsChecked { get; private set; }
        public string Image { get; private set; }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Passes the current triple to func. A null result sets IsValid to false and keeps the old
        /// values. Any other result sets IsValid to true and replaces all three values, e.g. ("A",
        /// true, "i") becomes the new state.
        /// </summary>
        public void DoAndUpdateState(Func<ValueTuple<string, bool, string>, ValueTuple<string, bool , string>?> func)
        {
            var tuple = func(new ValueTuple<string, bool, string>(Caption, IsChecked, Image));
            IsValid = tuple != null;
            if (tuple == null)
                return;

            var (item1, item2, item3) = tuple.Value;
            Caption = item1;
            IsChecked = item2;
            Image = item3;
        }
    }
}
