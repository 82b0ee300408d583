/*
 * Builds the template model for a courier's route list: the courier wrapped for templates, plus
 * each delivery on the route converted through one ConvertContext. Create validates its inputs and
 * converts the common data through that context before construction.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IDelivery = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class CourierRouteList : ChequeBase, ICourierRouteList
    {
        private CourierRouteList(ConvertContext context,
                                 IChequeCommonInfo commonInfo,
                                 Services.Data.CourierRouteList routeList)
            : base(commonInfo)
        {
            // Checked here as well because both context and routeList are dereferenced below.
            if(context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if(routeList == null)
            {
                throw new ArgumentNullException(nameof(routeList));
            }

            Courier = context.WrapContext.WrapOrGetWrapped(routeList.Courier);
            // ToList runs each conversion once, at construction and in route order; the read-only
            // wrapper keeps templates from changing the list.
            Deliveries = routeList.Deliveries
                                  .Select(context.ConvertOrGetConverted)
                                  .ToList()
                                  .AsReadOnly();
        }

        #region ICourierRouteList implementation

        /// <summary>
        /// Курьер
        /// </summary>
        public IxteMex.PrintTemplates.RmsEntityWrappers.IUser Courier { get; }

        /// <summary>
        /// Список доставок
        /// </summary>
        public System.Collections.Generic.IEnumerable<IDelivery> Deliveries { get; }

        #endregion

        /// <summary>
        /// Both arguments are required; the context created here is the one every delivery is
        /// converted through.
        /// </summary>
        internal static ICourierRouteList Create(ChequeCommonData data, Services.Data.CourierRouteList routeList)
        {
            if(data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if(routeList == null)
            {
                throw new ArgumentNullException(nameof(routeList));
            }

            var ctx = new ConvertContext();
            var commonInfo = ctx.Convert(data);
            return new CourierRouteList(ctx, commonInfo, routeList);
        }
    }
}
