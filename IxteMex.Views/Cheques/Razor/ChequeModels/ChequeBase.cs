/*
 * Root of the cheque models: every derived cheque must pass non-null common info, which is stored
 * once in a readonly field and exposed through CommonInfo.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;


namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal abstract class ChequeBase
	{
		#region Construction

		protected ChequeBase(IChequeCommonInfo commonInfo)
		{
			if (commonInfo == null)
				throw new ArgumentNullException("commonInfo");

			this.commonInfo = commonInfo;
		}

		#endregion Construction

		#region Public members

		public IChequeCommonInfo CommonInfo => commonInfo;

		#endregion Public members

		#region Fields (1)

		private readonly IChequeCommonInfo commonInfo;

		#endregion Fields
	}
}
