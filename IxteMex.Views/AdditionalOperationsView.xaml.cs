/*
 * Code-behind for a View subclass whose constructor only loads the controls declared in its paired
 * XAML.
 */
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public sealed partial class AdditionalOperationsView : View
    {
        public AdditionalOperationsView()
        {
            InitializeComponent();
        }
    }
}
