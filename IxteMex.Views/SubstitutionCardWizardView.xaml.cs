/*
 * Code-behind for a wizard whose steps are list items. The Back and Next buttons move the list's
 * selection, scroll that step into view and then raise the matching step event through Events. The
 * mouse wheel is blocked, so only the buttons change steps.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
#nullable disable

namespace IxteMex.Views;

public sealed partial class SubstitutionCardWizardView
{
	public SubstitutionCardWizardView()
	{
		InitializeComponent();
	}

	private void btnBack_Click(object sender, RoutedEventArgs e)
	{
		// On the first step the selection stays where it is, but the previous-step event below is
		// still raised.
		if (lstWizard.SelectedIndex > 0)
		{
			lstWizard.SelectedIndex--;
			lstWizard.ScrollIntoView(lstWizard.Items[lstWizard.SelectedIndex]);
		}
		Events.OnPrevSubstitutionStep(this);
	}

	private void btnNext_Click(object sender, RoutedEventArgs e)
	{
		if (lstWizard.SelectedIndex < lstWizard.Items.Count)
		{
			lstWizard.SelectedIndex++;
			lstWizard.ScrollIntoView(lstWizard.Items[lstWizard.SelectedIndex]);
		}
		Events.OnNextSubstitutionStep(this);
	}

	private void lstWizard_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
	{
		e.Handled = true;
	}

	public void ResetView()
	{
		// Returns to the first step and scrolls the list back to its start.
		lstWizard.SelectedIndex = 0;
		lstWizard.ScrollIntoView(lstWizard.Items[lstWizard.SelectedIndex]);
		lstWizard.ScrollToTop();
	}

	private void Step3_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
	{
		// When focus is leaving a TextBox, it is sent back to that TextBox and the change is
		// marked handled, so the TextBox keeps keyboard focus.
		if (e.OldFocus is TextBox)
		{
			e.OldFocus.Focus();
			e.Handled = true;
		}
	}
}
