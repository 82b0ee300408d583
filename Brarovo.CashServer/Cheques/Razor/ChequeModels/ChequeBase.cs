/*
 * Base for cheque template models: holds the common cheque info that each model shares and rejects
 * a null value at construction.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal abstract class ChequeBase
    {
        protected ChequeBase(IChequeCommonInfo commonInfo)
        {
            if(commonInfo == null)
            {
                throw new ArgumentNullException(nameof(commonInfo));
            }
            CommonInfo = commonInfo;
        }

        public IChequeCommonInfo CommonInfo { get; }
    }
}
