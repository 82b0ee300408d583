/*
 * Builds the print-template model for a table reservation cheque. Create checks both arguments,
 * makes a ConvertContext and converts the common cheque data with it, and the constructor converts
 * the backend reserve with the same context.
 */
namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using Brarovo.CashServer.Services.Data;
using System;
using IChequeCommonInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo;
using IReserve = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve;
using ITablesReserve = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITablesReserve;
using ITemplateRootModel = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITemplateRootModel;

sealed class TablesReserve: ChequeBase, ITablesReserve, ITemplateRootModel
{
    /// <summary>
    /// The reserve parameter is the backend service type, and the Reserve property holds its
    /// converted template counterpart.
    /// </summary>
    private TablesReserve(ConvertContext context, IChequeCommonInfo commonInfo, Brarovo.CashServer.Services.Data.IReserve reserve): base(commonInfo)
    {
        this.Reserve = context.ConvertOrGetConverted(reserve);
    }

    public IReserve Reserve { get; }

    internal static ITablesReserve Create(ChequeCommonData data, Brarovo.CashServer.Services.Data.IReserve reserve)
    {
        if(data == null)
            throw new ArgumentNullException(nameof(data));
        if(reserve == null)
            throw new ArgumentNullException(nameof(reserve));
        
        var context = new ConvertContext();

        return new TablesReserve(context, context.Convert(data), reserve);
    }
}
}
