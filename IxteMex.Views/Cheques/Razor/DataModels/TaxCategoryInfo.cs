/*
 * Immutable template record for one tax category. The constructor stores the name, the sum without
 * VAT, the VAT percent and the VAT sum exactly as given, without deriving one from another. The
 * properties return them unchanged.
 */
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class TaxCategoryInfo : ITaxCategoryInfo
	{
		#region Fields (4)

		private readonly decimal sumWithoutVat;
		private readonly string name;
		private readonly decimal vatSum;
		private readonly decimal vatPercent;

		#endregion Fields

		#region Construction

		/// <summary>
		/// Parameter order differs from field order: vatPercent is passed before vatSum.
		/// </summary>
		public TaxCategoryInfo(string name, decimal sumWithoutVat, decimal vatPercent, decimal vatSum)
		{
			this.sumWithoutVat = sumWithoutVat;
			this.name = name;
			this.vatPercent = vatPercent;
			this.vatSum = vatSum;
		}

		#endregion Construction

		#region ITaxCategoryInfo Members

		public decimal SumWithoutVat
		{
			get { return sumWithoutVat; }
		}

		public string Name
		{
			get { return name; }
		}

		public decimal VatPercent
		{
			get { return vatPercent; }
		}

		public decimal VatSum
		{
			get { return vatSum; }
		}

		#endregion ITaxCategoryInfo Members
	}
}
