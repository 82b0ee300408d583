/*
 * Builds the courier route list print model: a courier plus the deliveries assigned to the route.
 * Create converts the common data with a fresh ConvertContext, and the constructor wraps the
 * courier and converts each delivery through that same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
	/// <summary>
	/// Лист маршрута курьера. Предназначен для печати списка доставляемых заказов.
	/// </summary>
	internal sealed class CourierRouteList : ChequeBase, ICourierRouteList
	{
		private readonly IUser courier;
		private readonly IEnumerable<IDelivery> deliveries;

		private CourierRouteList(ConvertContext context, IChequeCommonInfo commonInfo, Brarovo.CashServer.Services.Data.CourierRouteList routeList)
			: base(commonInfo)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));
			if (routeList == null) throw new ArgumentNullException(nameof(routeList));

			// Отображаемая в чеке информация не изменяется
			// Разрешаем кэширование объектов
			courier = context.WrapContext.WrapOrGetWrapped(routeList.Courier);
			// ToList runs the conversion once, so templates that read Deliveries repeatedly get
			// the same objects instead of re-running Select. AsReadOnly stops the list from being
			// changed through the property, and an empty route list gives an empty list.
			deliveries = routeList.Deliveries.Select(x => context.ConvertOrGetConverted(x)).ToList().AsReadOnly();
		}

		public IUser Courier => courier;

		public IEnumerable<IDelivery> Deliveries => deliveries;

		internal static ICourierRouteList Create(ChequeCommonData data, Brarovo.CashServer.Services.Data.CourierRouteList routeList)
		{
			if (data == null) throw new ArgumentNullException(nameof(data));
			if (routeList == null) throw new ArgumentNullException(nameof(routeList));

			var context = new ConvertContext();
			var commonInfo = context.Convert(data);

			return new CourierRouteList(context, commonInfo, routeList);
		}
	}
}
