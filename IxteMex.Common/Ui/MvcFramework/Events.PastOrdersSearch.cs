using System;
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// The past orders search popup's confirmation of the fiscal cheque number typed on its numpad.
    /// </summary>
    public static partial class Events
    {
        private static readonly object PastOrderFiscalChequeNumberSelectedKey = new object();

        #region event PastOrderFiscalChequeNumberSelected
        public static void OnPastOrderFiscalChequeNumberSelected(object sender, RoutedEventArgs e) { RaiseEvent(PastOrderFiscalChequeNumberSelectedKey, nameof(PastOrderFiscalChequeNumberSelected), sender, e); }
        public static void OnPastOrderFiscalChequeNumberSelected(object sender) { RaiseEvent(PastOrderFiscalChequeNumberSelectedKey, nameof(PastOrderFiscalChequeNumberSelected), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> PastOrderFiscalChequeNumberSelected { add { AddHandler(PastOrderFiscalChequeNumberSelectedKey, value); } remove { RemoveHandler(PastOrderFiscalChequeNumberSelectedKey, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewPastOrderFiscalChequeNumberSelected { add { AddPreviewHandler(PastOrderFiscalChequeNumberSelectedKey, value); } remove { RemovePreviewHandler(PastOrderFiscalChequeNumberSelectedKey, value); } }
        #endregion event PastOrderFiscalChequeNumberSelected
    }
}
