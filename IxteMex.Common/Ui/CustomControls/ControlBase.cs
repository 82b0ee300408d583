using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Base for the front's custom controls: names of routed events and commands are taken from
    /// the static members that hold them, so the registered names follow renames.
    /// </summary>
    public abstract class ControlBase : Control
    {
        /// <summary>
        /// The routed event's name: the member name without its "Event" suffix, as markup names the event
        /// (EndDigitEnterEvent gives "EndDigitEnter").
        /// </summary>
        protected static string GetEventName(Expression<Func<RoutedEvent>> member)
        {
            return TrimSuffix(ExpressionHelper.GetPropertyName(member), "Event");
        }

        /// <summary>
        /// The command's name: the member name without its "Command" suffix
        /// (NumpadDigitPressedCommand gives "NumpadDigitPressed").
        /// </summary>
        protected static string GetCommandName(Expression<Func<RoutedUICommand>> member)
        {
            return TrimSuffix(ExpressionHelper.GetPropertyName(member), "Command");
        }

        private static string TrimSuffix(string name, string suffix)
        {
            return name.Length > suffix.Length && name.EndsWith(suffix, StringComparison.Ordinal)
                ? name.Substring(0, name.Length - suffix.Length)
                : name;
        }
    }
}
