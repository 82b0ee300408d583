/*
 * Selects all of a TextBox's text on a triple left click; a boolean property's change callback
 * adds or removes the behavior.
 */
namespace IxteMex.Common.Ui.Behaviors
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    public class TripleClickTextBoxBehavior : Behavior<TextBox>
    {
        public static void OnTripleClickSelectAllChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Turning off requires exactly one instance in the behaviors, since Single throws
            // otherwise.
            if ((bool)e.NewValue)
                Interaction.GetBehaviors(dependencyObject).Add(new TripleClickTextBoxBehavior());
            else
                Interaction.GetBehaviors(dependencyObject).Remove(Interaction.GetBehaviors(dependencyObject).OfType<TripleClickTextBoxBehavior>().Single());
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewMouseLeftButtonDown += OnTextBoxMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewMouseLeftButtonDown -= OnTextBoxMouseDown;
        }

        /// <summary>
        /// Static because it works only through the sender.
        /// </summary>
        private static void OnTextBoxMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the third click of a series selects all; ClickCount 4 does not, and the event
            // is not marked handled.
            if (e.ClickCount == 3)
                ((TextBox)sender).SelectAll();
        }
    }
}
