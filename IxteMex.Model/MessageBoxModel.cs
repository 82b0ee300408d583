/*
 * Settings for a message box: title, three button captions with automation ids, an optional
 * auto-close timeout with its reason, and a focus flag. Everything except Message is a plain
 * auto-property; Message is a dependency property.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common.Dp;
using Brarovo.Framework.Common.Wpf;

namespace IxteMex.Model
{
    internal class MessageBoxModel : ModelBase<MessageBoxModel>, IMessageBoxModel
    {
        public string Title { get; set; }

        public TimeSpan? AutoCloseTimeout { get; set; }

        public string AutoCloseReason { get; set; }

        public string LeftButtonContent { get; set; }
        public string MiddleButtonContent { get; set; }
        public string RightButtonContent { get; set; }

        public string LeftButtonAutoId { get; set; }
        public string MiddleButtonAutoId { get; set; }
        public string RightButtonAutoId { get; set; }

        /// <summary>
        /// The only dependency property here, so it is the only value whose changes reach bindings;
        /// defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            Register<string>(o => o.Message, string.Empty);

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so keyboard focus goes to the default button unless a caller turns
        /// this off.
        /// </summary>
        public bool SetKeyboadFocusToDefaultButton { get; set; } = true;
    }
}
