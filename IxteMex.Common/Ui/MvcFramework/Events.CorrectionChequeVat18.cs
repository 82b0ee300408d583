using System;
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// The correction cheque's sums at the 18% and 18/118 VAT rates, which the correction cheque
    /// view still offers beside the newer rates of Events.ReturnProducts.cs.
    /// </summary>
    public static partial class Events
    {
        private static readonly object CorrectionChequeEditTaxRateVat18Key = new object();
        private static readonly object CorrectionChequeEditTaxRateVat18To118Key = new object();

        #region event CorrectionChequeEditTaxRateVat18
        public static void OnCorrectionChequeEditTaxRateVat18(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat18Key, nameof(CorrectionChequeEditTaxRateVat18), sender, e); }
        public static void OnCorrectionChequeEditTaxRateVat18(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat18Key, nameof(CorrectionChequeEditTaxRateVat18), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat18 { add { AddHandler(CorrectionChequeEditTaxRateVat18Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat18Key, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat18 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat18Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat18Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat18

        #region event CorrectionChequeEditTaxRateVat18To118
        public static void OnCorrectionChequeEditTaxRateVat18To118(object sender, RoutedEventArgs e) { RaiseEvent(CorrectionChequeEditTaxRateVat18To118Key, nameof(CorrectionChequeEditTaxRateVat18To118), sender, e); }
        public static void OnCorrectionChequeEditTaxRateVat18To118(object sender) { RaiseEvent(CorrectionChequeEditTaxRateVat18To118Key, nameof(CorrectionChequeEditTaxRateVat18To118), sender, RoutedEventArgsEmpty); }
        public static event EventHandler<RoutedEventArgs> CorrectionChequeEditTaxRateVat18To118 { add { AddHandler(CorrectionChequeEditTaxRateVat18To118Key, value); } remove { RemoveHandler(CorrectionChequeEditTaxRateVat18To118Key, value); } }
        internal static event EventHandler<RoutedEventArgs> PreviewCorrectionChequeEditTaxRateVat18To118 { add { AddPreviewHandler(CorrectionChequeEditTaxRateVat18To118Key, value); } remove { RemovePreviewHandler(CorrectionChequeEditTaxRateVat18To118Key, value); } }
        #endregion event CorrectionChequeEditTaxRateVat18To118
    }
}
