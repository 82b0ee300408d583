/*
 * Builds the printable table-reservation model. Create rejects null arguments, makes one
 * ConvertContext, and converts the common cheque data. The constructor converts the cash-server
 * reservation into the template-side IReserve through that same context. The result is exposed
 * read-only through Reserve.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IReserve = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve;

namespace IxteMex.Views.Cheques.Razor.ChequeModels {
    internal sealed class TablesReserve : ChequeBase, ITablesReserve
    {

        public IReserve Reserve => reserve;

        private readonly IReserve reserve;

        /// <summary>
        /// The parameter's fully qualified type is the cash-server reserve; the field holds the
        /// converted template reserve, which the alias IReserve names.
        /// </summary>
        private TablesReserve(ConvertContext context, IChequeCommonInfo commonInfo, Brarovo.CashServer.Services.Data.IReserve reserve) : base(commonInfo) { 
            this.reserve = context.ConvertOrGetConverted(reserve);

        }

        internal static ITablesReserve Create(ChequeCommonData data, Brarovo.CashServer.Services.Data.IReserve reserve) {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));

            var context = new ConvertContext();

            return new TablesReserve(context, context.Convert(data), reserve);
        }

    }
} 
