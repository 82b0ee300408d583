/*
 * Binding model that wraps a toggle button supplied by a plugin. Caption and IsChecked are
 * writable dependency properties. Icon is a read-only dependency property that changes only when
 * IconString is assigned. Assigning IconString asks the wrapped source to turn the string into a
 * Geometry.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Brarovo.CashServer.Services.Api.Buttons;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Buttons
{
    internal sealed class PluginToggleButtonModel : ModelBase<PluginToggleButtonModel>, IPluginToggleButtonModel
    {
        public IPluginToggleButton Source { get; }

        /// <summary>
        /// The source is stored as given, and IconString calls it whenever a new non-null string is
        /// assigned.
        /// </summary>
        public PluginToggleButtonModel(IPluginToggleButton source)
        {
            Source = source;
        }

        public static readonly DependencyProperty CaptionProperty = DependencyPropertyHelper<PluginToggleButtonModel>.Register(o => o.Caption);
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public static readonly DependencyProperty IsCheckedProperty = DependencyPropertyHelper<PluginToggleButtonModel>.Register(o => o.IsChecked);
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// The key stays private so that only this class can set Icon, while callers read it
        /// through the public IconProperty.
        /// </summary>
        private static readonly DependencyPropertyKey IconPropertyKey = DependencyPropertyHelper<PluginToggleButtonModel>.RegisterReadOnly(o => o.Icon);
        public static readonly DependencyProperty IconProperty = IconPropertyKey.DependencyProperty;
        private string iconString;

        public string IconString
        {
            get => iconString;
            set
            {
                // An equal string returns early, so assigning "x" twice calls Source.GetIcon only
                // once.
                if(iconString == value)
                    return;

                iconString = value;
                // A null string clears Icon without calling the source.
                Icon = iconString == null ? null : Source.GetIcon(iconString);
            }
        }

        public Geometry Icon
        {
            get => (Geometry)GetValue(IconProperty);
            private set => SetValue(IconPropertyKey, value);
        }
    }
}
