/*
 * Holds an alert's description text and a flag for showing a refresh button, both set at
 * construction and writable afterwards.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	internal sealed class AlertModel : IAlertModel
	{
		public string Description { get; set; }

		public bool ShowRefreshButton { get; set; }

		/// <summary>
		/// Arguments are stored as given; a null text is not checked or replaced.
		/// </summary>
		public AlertModel(string text, bool showRefreshButton)
		{
			Description = text;
			ShowRefreshButton = showRefreshButton;
		}
	}
}
