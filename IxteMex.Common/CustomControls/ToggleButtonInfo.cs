/*
 * Toggle counterpart of ButtonInfo: a SurfaceToggleButton with a Caption dependency property and
 * Content hidden from designers. It has no click forwarding like ButtonInfo's Subscribe.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Microsoft.Surface.Presentation.Controls.Primitives;
using Brarovo.Framework.Common;

namespace IxteMex.Common.CustomControls
{
    public class ToggleButtonInfo : SurfaceToggleButton, IButtonInfo
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyPropertyHelper<ToggleButtonInfo>.Register(o => o.Caption, default(string));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Hidden with Browsable(false); the value passes through to the base Content.
        /// </summary>
        [Browsable(false)]
        public new object Content
        {
            get { return base.Content; }
            set { base.Content = value; }
        }
    }
}
