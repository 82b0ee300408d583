/*
 * Builds the print model for a banquet's preliminary cheque. Create checks its inputs and makes
 * one new ConvertContext. It converts the common cheque data through that context and passes the
 * same context to the private constructor, which converts the reserve through it as well.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal sealed class BanquetPreliminaryCheque : ChequeBase, IBanquetPreliminaryCheque
	{
		#region Construction

		private BanquetPreliminaryCheque(ConvertContext context, IChequeCommonInfo commonInfo, Brarovo.CashServer.Services.Data.IReserve banquet) : base(commonInfo)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			if (banquet == null)
				throw new ArgumentNullException("banquet");

			Banquet = context.ConvertOrGetConverted(banquet);
		}

		#endregion Construction

		#region IBanquetPreliminaryCheque Members

		public IReserve Banquet { get; }

		internal static IBanquetPreliminaryCheque Create(ChequeCommonData data, Brarovo.CashServer.Services.Data.IReserve banquet)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (banquet == null)
				throw new ArgumentNullException("banquet");

			var context = new ConvertContext();
			// One context serves the whole cheque, so the reserve conversion in the constructor
			// shares it with the common data converted here.
			return new BanquetPreliminaryCheque(context, context.Convert(data), banquet);
		}

		#endregion IBanquetPreliminaryCheque Members
	}
}
