/*
 * Builds the print-template model for a cash register correction cheque from cheque data, a
 * correction task and an optional order and organization details. Create checks the required
 * inputs, opens one ConvertContext and converts the common and cash cheque data through it. It
 * then hands that context to the private constructor, which converts the order through it as well.
 * Zero or empty markers in the task become nulls, so templates can test for absence.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class CashRegisterCorrectionChequeAddition : CashChequeBase, ICashRegisterCorrectionChequeAddition
    {
        private CashRegisterCorrectionChequeAddition(ConvertContext context,
                                                     IChequeCommonInfo commonInfo,
                                                     ICashChequeInfo chequeInfo,
                                                     IBaseOrder order,
                                                     Ffd11CorrectionTask chequeTask,
                                                     Services.Data.OrganizationDetailsInfo organizationDetails)
            : base(commonInfo, chequeInfo)
        {
            // The correction task is wrapped on every construction, so chequeTask must be
            // non-null; Create enforces that.
            ChequeTask = new FfdCorrectionTask(chequeTask);
            Order = order == null ? null : context.ConvertOrGetConverted(order);
            // An empty Guid in the task is exposed as null, so an absent order id reads as null.
            OrderId = chequeTask.OrderId == Guid.Empty ? null : chequeTask.OrderId;
            // An order number of 0 is likewise exposed as null; any other value, for example 57,
            // passes through unchanged.
            OrderNumber = chequeTask.OrderNum == 0 ? null : chequeTask.OrderNum;
            // Organization details are optional; when supplied, they are copied into the
            // template-side data model.
            OrganizationDetails = organizationDetails == null ? null : new DataModels.OrganizationDetailsInfo(organizationDetails);
        }

        #region ICashRegisterCorrectionChequeAddition implementation

        public IFfdCorrectionTask ChequeTask { get; }

        public IOrder Order { get; }

        public Guid? OrderId { get; }

        public int? OrderNumber { get; }

        public IOrganizationDetailsInfo OrganizationDetails { get; }

        #endregion

        /// <summary>
        /// order and organizationDetails may be null; the other three arguments are required.
        /// </summary>
        internal static ICashRegisterCorrectionChequeAddition Create(ChequeCommonData chequeCommonData,
                                                                     CashChequeData cashChequeData,
                                                                     IBaseOrder order,
                                                                     Ffd11CorrectionTask chequeTask,
                                                                     Services.Data.OrganizationDetailsInfo organizationDetails)
        {
            if(chequeCommonData == null)
            {
                throw new ArgumentNullException(nameof(chequeCommonData));
            }

            if(cashChequeData == null)
            {
                throw new ArgumentNullException(nameof(cashChequeData));
            }

            if(chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            // One context serves every conversion for this cheque, including the order conversion
            // done in the constructor.
            var ctx = new ConvertContext();
            return new CashRegisterCorrectionChequeAddition(ctx, ctx.Convert(chequeCommonData), ctx.Convert(cashChequeData), order, chequeTask, organizationDetails);
        }
    }
}
