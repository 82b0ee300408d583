/*
 * Exposes company details to templates by reading each value from the wrapped details object on
 * every access rather than copying it.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	public sealed class PaCompanyDetailsWrapper : IPaCompanyDetails
	{
		#region Field

		private readonly PaCompanyDetails paCompanyDetails;

		#endregion Field

		#region Construction

		/// <summary>
		/// The details are stored without a null check, so a null argument fails only when a
		/// property is read.
		/// </summary>
		public PaCompanyDetailsWrapper(PaCompanyDetails details)
		{
			paCompanyDetails = details;
		}

		#endregion Construction

		#region IPaCompanyDetails members

		public string DocumentNumber
		{
			get { return paCompanyDetails.DocumentNumber; }
		}

		public string CupCode
		{
			get { return paCompanyDetails.CupCode; }
		}

		public string CigCode
		{
			get { return paCompanyDetails.CigCode; }
		}

		#endregion IPaCompanyDetails members
	}
}
