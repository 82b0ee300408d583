/*
 * Wraps a SurfaceButton with a Caption and makes it raise its own Click when another Button is
 * clicked or when an outside caller reports a click. Subscribe attaches a handler to the given
 * Button, keeps that Button in a field, and returns Unsubscribe. Calling the returned action
 * detaches the same handler and clears the field. ExternalClick raises the click with no Button
 * involved.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface.Presentation.Controls;
using Brarovo.Framework.Common;

namespace IxteMex.Common.CustomControls
{
    public class ButtonInfo : SurfaceButton, IButtonInfo
    {
        #region Dependency properties

        /// <summary>
        /// Registered through the helper from the Caption lambda, with null as the default.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyPropertyHelper<ButtonInfo>.Register(o => o.Caption, default(string));

        #endregion Dependency properties

        #region Public properties

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Redeclared only to add Browsable(false); reads and writes pass straight to the base
        /// Content.
        /// </summary>
        [Browsable(false)]
        public new object Content {
            get { return base.Content;   }
            set { base.Content = value; }
        }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Подписка на Click
        /// </summary>
        /// <param name="target">Кнопка, на которую происходит подписка</param>
        /// <returns>Дейтвие, которое необходимо вызвать для отписки</returns>
        internal Action Subscribe(Button target)
        {
            this.target = target;
            this.target.Click += Target_Click;
            return Unsubscribe;
        }

        /// <summary>
        /// Set by Subscribe and read by Unsubscribe, so the handler is removed from the Button it
        /// was added to.
        /// </summary>
        private Button target;

        private void Unsubscribe()
        {
            target.Click -= Target_Click;
            target = null;
        }

        private void Target_Click(object sender, RoutedEventArgs e)
        {
            OnClick();
        }

        /// <summary>
        /// При внешнем кликамы так же вызываем событие
        /// </summary>
        internal void ExternalClick()
        {
            OnClick();
        }

        #endregion
    }
}
