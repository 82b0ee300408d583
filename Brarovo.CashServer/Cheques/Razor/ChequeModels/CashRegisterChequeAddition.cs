using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Data.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <see cref="ICashRegisterChequeAddition"/>
    internal sealed class CashRegisterChequeAddition : CashChequeBase, ICashRegisterChequeAddition
    {
        #region init

        /// <see cref="ChequeBase"/>
        private CashRegisterChequeAddition(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IBaseOrder order,
            ChequeTask chequeTask, OrganizationDetailsInfo? organizationDetails)
            : base(commonInfo, chequeInfo)
        {
            Order = context.ConvertOrGetConverted(order);
            // Only the organization-details constructor is used here, so RecipientCode and the
            // split address fields stay null.
            OrganizationDetails = organizationDetails == null ? null : new DataModels.OrganizationDetailsInfo(organizationDetails);
            ChequeTask = new DataModels.ChequeTask(chequeTask);
        }

        /// <summary>
        /// Создать кастомную модель из необходимых данных приложения к чеку от кассы
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="chequeCommonData"/> or <paramref name="cashChequeData"/>
        /// or <paramref name="order"/> or <paramref name="chequeTask"/> is <see langword="null"/>.</exception>
        /// <remarks>
        /// Хак, так как мы не можем convert data привести к ChequeCommonData,
        /// Так как конвертятся все свойства, а не только привязанные к интерфейсу.
        /// </remarks>
        internal static ICashRegisterChequeAddition Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, Services.Data.Orders.IBaseOrder order,
            ChequeTask chequeTask, OrganizationDetailsInfo? organizationDetails)
        {
            // organizationDetails is optional and not checked; null leaves OrganizationDetails
            // null.
            if (chequeCommonData == null)
                throw new ArgumentNullException(nameof(chequeCommonData));

            if (cashChequeData == null)
                throw new ArgumentNullException(nameof(cashChequeData));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            // A fresh context per addition keeps conversions from different cheques apart.
            var context = new ConvertContext();
            return new CashRegisterChequeAddition(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), order, chequeTask, organizationDetails);
        }

        #endregion init

        #region ICashRegisterChequeAddition implementation

        /// <see cref="ICashRegisterChequeAddition.ChequeTask"/>
        public IChequeTask ChequeTask { get; }

        /// <see cref="ICashRegisterChequeAddition.Order"/>
        public IOrder Order { get; }

        /// <see cref="ICashRegisterChequeAddition.OrganizationDetails"/>
        public IOrganizationDetailsInfo? OrganizationDetails { get; }

        #endregion ICashRegisterChequeAddition implementation
    }
}
