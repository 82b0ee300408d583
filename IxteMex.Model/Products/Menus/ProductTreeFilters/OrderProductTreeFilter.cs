/*
 * Decides which products an order's menu may offer and signals when that decision must be
 * recomputed. The constructor captures the section, price category, fast-food flag and price-list
 * document from the order. It also builds reactive streams that update these fields as the order
 * changes and emit a Unit after each update. CheckProduct reads the fields and asks the product
 * service whether a product is available for selection in the order. The fields change only while
 * RefilterNotifications has a subscriber, because the updates run inside the streams' Do steps.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
    internal class OrderProductTreeFilter : BaseProductTreeFilter
    {
        public OrderProductTreeFilter(IOrderModel order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Stays empty in terminal-menu mode, where the section is fixed for the life of the
            // filter and table changes never trigger a refilter.
            IObservable<Unit> sectionModelObservable = Observable
                                                       .Empty<Unit>();

            if (ServiceFactory.Instance.Config.Group.Current.UseTerminalMenu)
            {
                // Используем настройку меню для терминала прямо из секции терминала.
                Section = ModelFactoryBase.Instance.GetSection(ServiceFactory.Instance.LocalDevices.GetSectionForLocalTerminal());
            }
            else
            {
                // Сразу присваиваем значение свойству, чтобы его можно было использовать в CheckProduct,
                // который вызывается в конструкторе при инициализации представления меню, даже до отработки подписки.
                Section = order.FirstTable.Section;

                SelectedPriceCategory = order.PriceCategory?.ClientPriceCategory;

                // Watches the first table's section; a value that is the same instance as Section
                // is dropped, so only a real section change updates Section and triggers a
                // refilter.
                sectionModelObservable =
                    ObjectPath.CreateObservableFor(ObjectPath.CreatePath(OrderModel.FirstTableProperty).Combine(TableModel.SectionProperty), order)
                    .Select(o => o.FirstTable.Section)
                    .Where(s => !ReferenceEquals(s, Section))
                    .Do(s => Section = s)
                    .Select(_ => Unit.Default);
            }

            // Read once, so a later change of the order's fast-food flag does not reach this
            // filter.
            IsFastFoodOrder = order.IsFastFoodOrder;

            var priceListDocumentAndUseBaseProperty =
                ObjectPath.CreateObservableFor(
                        ObjectPath.Merge(ObjectPath.CreatePath(OrderModel.SelectedPriceListDocumentByScheduleProperty),
                            OrderModel.UseBasePriceListDocumentProperty),
                        order)
                    .Select(o => new Pair<IPriceListDocument, bool>(o.SelectedPriceListDocumentBySchedule, o.UseBasePriceListDocument))
                    .Do(pair =>
                    {
                        // A scheduled price-list document wins over the base flag: a document with
                        // Id X and the flag true still yields X, while no document and a false
                        // flag clears the id.
                        if (pair.First != null)
                        {
                            PriceListDocumentId = pair.First.Id;
                        }
                        else if (pair.Second)
                        {
                            PriceListDocumentId = Guid.Empty; // Устанавливаем 00000000-0000-0000-0000-000000000000 как идентификатор базового прайс-листа.
                        }
                        else
                        {
                            PriceListDocumentId = null;
                        }
                    })
                    .Select(_ => Unit.Default);

            // In terminal-menu mode SelectedPriceCategory is first set by this stream, so until
            // then CheckProduct falls back to the section's default category.
            IObservable<Unit> priceCategoryObservable =
                ObjectPath.CreateObservableFor(ObjectPath.CreatePath(OrderModel.PriceCategoryProperty), order)
                .Select(o => o.PriceCategory?.ClientPriceCategory)
                .Where(priceCategory => !ReferenceEquals(SelectedPriceCategory, priceCategory))
                .Do(priceCategory => SelectedPriceCategory = priceCategory)
                .Select(_ => Unit.Default);
            
            // Publish and RefCount share one subscription among all subscribers, so each Do side
            // effect runs once per change and the order is watched only while someone subscribes.
            refilterNotifications = sectionModelObservable
                .Merge(priceListDocumentAndUseBaseProperty)
                .Merge(priceCategoryObservable)
                .Publish()
                .RefCount();
        }

        public override IObservable<Unit> RefilterNotifications => refilterNotifications;

        protected override bool CheckProduct(IProductModel product)
        {
            // A null selected price category means the section's default category is used.
            return
                ServiceFactory.Instance.Products.IsAvailableForSelectionInOrder(
                    product.BaseProduct, 
                    Section.RestaurantSection, 
                    SelectedPriceCategory ?? Section.RestaurantSection.DefaultPriceCategory,
                    PriceListDocumentId, 
                    IsFastFoodOrder);
        }

        protected IObservable<Unit> refilterNotifications;
        
        protected ISectionModel Section { get; private set; }
        
        protected Guid? PriceListDocumentId { get; private set; }

        protected IClientPriceCategory SelectedPriceCategory { get; private set; }
        
        private bool IsFastFoodOrder { get; }
    }
}
