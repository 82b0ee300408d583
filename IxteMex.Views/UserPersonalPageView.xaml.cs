/*
 * Code-behind for the user's personal page; Update scrolls the transaction list back to its top.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
#nullable disable

namespace IxteMex.Views;

public sealed partial class UserPersonalPageView
{
	public UserPersonalPageView()
	{
		InitializeComponent();
	}

	public void Update()
	{
		sclTransactions.ScrollToTop();
	}
}
