/*
 * Base view-manager contract. It reports whether back navigation is possible and exposes the
 * IMessageBox. It shows chooser popups that return Maybe<T>, and a buttons popup that passes the
 * clicked button to a callback.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.MVCFramework
{
    public interface IViewManagerBase
    {
        bool CanNavigateBack { get; }

        IMessageBox MessageBox { get; }

        Maybe<TObj> ShowChooserPopup<TObj>(IEnumerable<TObj> items, string title);

        Maybe<T> ShowChooserPopup<T>(IEnumerable<T> items, System.Func<T, string> nameFunc, string title, [CanBeNull] object help = null);

        void ShowButtonsPopup(IEnumerable<ButtonBase> buttons, System.Action<ButtonBase> clickAction, string title);
    }
}
