/*
 * Base for cheques that carry cash cheque info in addition to the common info. It rejects null
 * cash info and exposes it read-only, while ChequeBase checks the common info.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	internal abstract class CashChequeBase : ChequeBase
	{
		#region Construction

		protected CashChequeBase(IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo) : base(commonInfo)
		{
			if (chequeInfo == null)
				throw new ArgumentNullException("chequeInfo");
			ChequeInfo = chequeInfo;
		}

		#endregion Construction

		#region Public members

		public ICashChequeInfo ChequeInfo { get; }

		#endregion Public members
	}
}
