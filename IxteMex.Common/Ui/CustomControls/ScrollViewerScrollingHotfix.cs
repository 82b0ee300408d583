/*
 * Extends ScrollViewer with two commands that move the vertical offset up or down by a fixed step
 * of 16 multiplied by VerticalScrollLinesCount, so scroll steps can be triggered through ICommand
 * bindings.
 */
using System.Windows.Controls;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;

using RelayCommand = IxteMex.Common.Ui.MvcFramework.RelayCommand;

namespace IxteMex.Common.Ui.CustomControls
{
    public sealed class ScrollViewerScrollingHotfix : ScrollViewer
    {
        #region Public Properties
        
        public int VerticalScrollLinesCount { get; set; } = 1;
        
        #endregion
        
        #region Constructors

        public ScrollViewerScrollingHotfix()
        {
            // Each command reads VerticalOffset and VerticalScrollLinesCount when it runs, so a
            // later change to the line count takes effect. With a count of 3, one execution moves
            // by 48 offset units.
            ScrollUpCommand = new RelayCommand(() => ScrollToVerticalOffset(VerticalOffset - GetDelta()), null);
            ScrollDownCommand = new RelayCommand(() => ScrollToVerticalOffset(VerticalOffset + GetDelta()), null);
        }
        
        #endregion
        
        #region Commands and Private Methods
        
        public ICommand ScrollUpCommand { get; }
        
        public ICommand ScrollDownCommand { get; }
        
        private double GetDelta() => ScrollLineDelta * VerticalScrollLinesCount;
        
        #endregion
        
        #region Private Fields
        
        private const double ScrollLineDelta = 16.0;
        
        #endregion
    }
}
