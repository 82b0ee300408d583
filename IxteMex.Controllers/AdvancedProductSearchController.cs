/*
 * Runs the advanced product search popup. The constructor subscribes to UI events, and each
 * handler works on the shared search model. Clicking a list item or pressing Enter closes the
 * popup with a Found result, unless the model's optional SelectItemFunc rejects the product.
 * Holding an item for one second by mouse or touch opens full product info without closing the
 * popup. A scanned barcode replaces the search string, Alt switches to another search mode, and
 * Escape closes the popup.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class AdvancedProductSearchController : Core.PopupController, IKeyboardController
    {
        public AdvancedProductSearchController( Core.Interfaces.IPopup control, IStringSearchModel<IProductModel, StringSearchModel<IProductModel>> model )
            : base( control )
        {
            this.model = model;

            Events.StringSearchItemSelected += OnStringSearchItemSelected;
            Events.StringSearchItemMouseHold += OnStringSearchItemMouseHold;
            Events.StringSearchItemTouchHold += OnStringSearchItemTouchHold;
            Events.SwitchToSimpleProductSearch += OnSwitchToSimpleProductSearch;
            Events.BarcodeReceived += OnBarcodeReceived;
        }

        private void OnStringSearchItemMouseHold(object sender, ModelEventArgs<object> e)
        {
            // The product is read from the event model before the hold starts, so the continuation
            // below still has it after the hold finishes.
            var productModel = ((StringSearchModel<IProductModel>)e.Model).Matches.Object;
            TapAndHoldHelper.MouseHold( (FrameworkElement)sender, TimeSpan.FromSeconds( 1 ) )
                .ContinueWith(task =>
                              {
                                  // Only a true result from the hold helper opens the info popup;
                                  // for any other result the hold does nothing.
                                  if( task.Result )
                                  {
                                      // ContinueWith is given no scheduler, so this code may run
                                      // off the UI thread; the popup is therefore shown through
                                      // UiDispatcher.
                                      UiDispatcher.Execute( () => ViewManager.ShowFullProductInfoPopup( productModel.BaseProduct ) );
                                  }
                              } );
        }

        private void OnStringSearchItemTouchHold(object sender, ModelEventArgs<object> e)
        {
            // Mirrors the mouse-hold handler, but also passes the original touch event args to the
            // helper.
            var productModel = ((StringSearchModel<IProductModel>)e.Model).Matches.Object;
            TapAndHoldHelper.TouchHold( (FrameworkElement)sender, TimeSpan.FromSeconds( 1 ), e.OriginalEventArgs )
                .ContinueWith( task =>
                {
                    if( task.Result )
                    {
                        UiDispatcher.Execute( () => ViewManager.ShowFullProductInfoPopup( productModel.BaseProduct ) );
                    }
                } );
        }

        private void OnBarcodeReceived( object sender, EventArgsWithResult<IBarcode, Boolean> e )
        {
            // The scanned code overwrites whatever the user had typed into the search string; the
            // Boolean result carried in e is not set here.
            model.SearchString = e.Value.BarcodeString;
        }

        private void OnStringSearchItemSelected(object sender, ModelEventArgs<object> e)
        {
            var foundProduct = ((StringSearchModel<IProductModel>)e.Model).Matches.Object;
            // If SelectItemFunc is null, the ?? true lets the selection through. If it returns
            // false, the popup stays open.
            if( model.SelectItemFunc?.Invoke( foundProduct ) ?? true )
            ClosePopup( ProductSearchResult.Found( new FoundProductInfo( foundProduct ) ) );
        }

        private void OnSwitchToSimpleProductSearch( object sender, RoutedEventArgs e )
        {
            // When the simple-search button is hidden, the popup closes with a request to go to
            // fast product search instead of switching dialogs.
            if( !model.IsVisibleSimpleSearchButton )
            {
                ClosePopup( ProductSearchResult.NavigateToFastProductSearch );
                return;
            }

            // SHOW dialog with simple product search
            ClosePopup( ProductSearchResult.SwitchTo( ProductSearchDialogResult.SwitchToSimpleDialog, String.Empty ) );
        }

        public void HandleKeyPress( KeyEventArgs e )
        {
            var key = e.Key;

            switch( key )
            {
                case Key.Return:
                    // Worked example: a 1000 ms budget spent in 100 ms steps gives at most 10
                    // sleeps, which blocks the calling thread for about one second while a search
                    // is still running.
                    var timeout = TimeSpan.FromMilliseconds( timeoutInterval );

                    while( model.IsSearchProcessing && timeout > TimeSpan.Zero )
                    {
                        Thread.Sleep( retryInterval );
                        timeout = timeout.Subtract( retryInterval );
                    }

                    // If there is no selection, or the search is still running after the wait,
                    // Enter is ignored and the key is left unhandled.
                    if( model.SelectedItem == null || model.IsSearchProcessing )
                    {
                        return;
                    }

                    // Uses the same SelectItemFunc gate as a click, so the keyboard and mouse
                    // paths accept the same products.
                    if( model.SelectItemFunc?.Invoke( model.SelectedItem.Matches.Object ) ?? true )
                    ClosePopup( ProductSearchResult.Found( new FoundProductInfo( model.SelectedItem.Matches.Object ) ) );

                    e.Handled = true;
                    break;

                // WPF reports an Alt press as Key.System, with the real key in SystemKey. Every
                // System key is marked handled, even when it is not Alt.
                case Key.System:
                    var systemKey = e.SystemKey;
                   if( systemKey == Key.LeftAlt || systemKey == Key.RightAlt )
                    {
                        Events.OnSwitchToSimpleProductSearch( null, e );
                    }

                    e.Handled = true;
                    break;

                // Covers Alt arriving directly rather than as Key.System; both paths raise the
                // same switch event.
                case Key.LeftAlt:
                case Key.RightAlt:
                    Events.OnSwitchToSimpleProductSearch( null, e );

                    e.Handled = true;
                    break;

                // Closes without a search result.
                case Key.Escape:
                    ClosePopup();

                    e.Handled = true;
                    break;
            }
        }

        #region Private

        private readonly IStringSearchModel<IProductModel, StringSearchModel<IProductModel>> model;

        /// <summary>
        /// Total wait for Enter, in milliseconds; it is used together with retryInterval.
        /// </summary>
        private const int timeoutInterval = 1000;

        // антибаг на замерзание приложения по Return
        private readonly TimeSpan retryInterval = TimeSpan.FromMilliseconds( 100 );
        #endregion
    }
}
