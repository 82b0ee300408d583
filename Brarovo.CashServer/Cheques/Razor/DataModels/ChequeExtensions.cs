/*
 * Wraps cheque extension elements for templates. Bill cheques collect one element per extension
 * for each of four slots around the header and footer. Receipt cheques copy the before and after
 * elements of a single cash register extension when constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
	internal sealed class BillChequeExtensions : IBillChequeExtensions
	{
		/// <summary>
		/// Lazy defers loading the extensions until a template first reads any slot, and every slot
		/// reuses that one loaded collection.
		/// </summary>
		private readonly Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions;
		
		internal BillChequeExtensions(Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
		{
			if(chequeExtensions == null)
			{
				throw new ArgumentNullException(nameof(chequeExtensions));
			}
			this.chequeExtensions = chequeExtensions;
		}
		
		/// <summary>
		/// Each slot yields one element per extension in collection order, and Select keeps null
		/// elements as they are.
		/// </summary>
		public IEnumerable<XElement> BeforeHeader => this.chequeExtensions.Value.Select(chequeExtension => chequeExtension.BeforeHeader);

		public IEnumerable<XElement> AfterHeader => this.chequeExtensions.Value.Select(chequeExtension => chequeExtension.AfterHeader);

		public IEnumerable<XElement> BeforeFooter => this.chequeExtensions.Value.Select(chequeExtension => chequeExtension.BeforeFooter);

		public IEnumerable<XElement> AfterFooter => this.chequeExtensions.Value.Select(chequeExtension => chequeExtension.AfterFooter);
	}

	internal sealed class ReceiptChequeExtensions : IReceiptChequeExtensions
	{
		internal ReceiptChequeExtensions(CashRegisterChequeExtensions chequeExtensions)
		{
			if(chequeExtensions == null)
			{
				throw new ArgumentNullException("chequeExtensions");
			}
			BeforeCheque = chequeExtensions.BeforeCheque;
			AfterCheque = chequeExtensions.AfterCheque;
		}
		
		public IEnumerable<XElement> BeforeCheque { get; }

		public IEnumerable<XElement> AfterCheque { get; }
	}
}
