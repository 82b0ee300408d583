/*
 * Sets up the pane and makes its border background transparent when the cash server config turns
 * 2D effects off.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Brarovo.CashServer.Services;
namespace IxteMex.Common.UserControls
{
	public sealed partial class GlassPane
	{
		public GlassPane()
		{
			InitializeComponent();
			if (!ServiceFactory.Instance.Config.CashServerConfig.Use2DEffects)
			{
				border.Background = Brushes.Transparent;
			}
		}
	}
}
