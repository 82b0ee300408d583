/*
 * Code-behind for a WPF progress control that builds its markup and holds the text shown beside
 * the progress, kept in a dependency property so XAML can bind to it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Common.Ui.Core.AsyncHelper
{
    /// <summary>
    /// Interaction logic for ProgressControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance",
        Justification = "Это стандартный тип, на который можно наследоваться.")]
    public sealed partial class ProgressControl
    {
        public ProgressControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name "ProgressText", so XAML bindings and styles that refer to that
        /// name reach this value.
        /// </summary>
        private static readonly DependencyProperty ProgressTextProperty = 
            DependencyProperty.Register("ProgressText", typeof(string), typeof(ProgressControl));
        public string ProgressText
        {
            get { return (string)GetValue(ProgressTextProperty); }
            set { SetValue(ProgressTextProperty, value); }
        }
    }
}
