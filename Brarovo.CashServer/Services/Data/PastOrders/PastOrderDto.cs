/*
 * Builds a read-only report snapshot of a closed order from a PastOrder. The constructor copies
 * header fields and resolves cashier, waiter and write-off payment type to server entities by id
 * through the ServiceFactory singleton. It converts live and deleted items into PastOrderItemDto
 * and splits payments into ordinary ones and donations. It then derives both order totals from the
 * converted live items. CompareItemsDiscounts afterwards checks whether all items carry nearly the
 * same discount ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.PastOrders
{
    /// <summary>
    /// Данные заказа из истории заказов. Используется при печати сводного отчета (groupped) по списку заказов.
    /// </summary>
    public sealed class PastOrderDto
    {
        public PastOrderDto()
        {
        }

        public PastOrderDto(PastOrder pastOrder)
        {
            if (pastOrder == null)
            {
                // A null source is rejected before any field is read.
                throw new ArgumentNullException(nameof(pastOrder));
            }

            OrderId = pastOrder.OrderId;
            FiscalChequeNumbers = pastOrder.FiscalChequeNumbers;
            Number = pastOrder.Number;
            TableNumber = pastOrder.TableNumber;
            OpenTime = pastOrder.OpenTime;
            CloseTime = pastOrder.CloseTime;

            if (pastOrder.Cashier != null)
            {
                // Only the id is taken from the stored reference; the DTO holds the entity the
                // server returns for it.
                Cashier = ServiceFactory.Instance.ServerEntities.Get<IUser>(pastOrder.Cashier.Id);
            }
            if (pastOrder.Waiter != null)
            {
                Waiter = ServiceFactory.Instance.ServerEntities.Get<IUser>(pastOrder.Waiter.Id);
            }

            CafeSessionOpenTime = pastOrder.CafeSessionOpenTime;
            CafeSessionNumber = pastOrder.CafeSessionNumber;
            // -1 marks an order that has no cash register.
            CashRegisterNumber = pastOrder.CashRegister?.Number ?? -1;
            ExternalNumber = pastOrder.ExternalNumber;
            PublicExternalData = pastOrder.PublicExternalData;

            //Заполняем позиции заказа из истории заказов:
            Items = pastOrder.Items.Select(item => new PastOrderItemDto(item)).ToList();
            ItemsDeletedWithWriteoff =
                pastOrder.ItemsDeletedWithWriteoff.Select(item => new PastOrderItemDto(item)).ToList();
            ItemsDeletedWithoutWriteoff =
                pastOrder.ItemsDeletedWithoutWriteoff.Select(item => new PastOrderItemDto(item)).ToList();

            // Only live items count, not deleted ones. For an item priced 100 before and 90 after
            // discounts, with excluded tax 5 and included tax 0, Sum gets 105 and TotalSum 95.
            // Both local-tax sums are added on top of the item sums.
            TotalSum = Items.Sum(item => item.SumWithDiscounts + item.ExcludedLocalTaxesSum + item.IncludedLocalTaxesSum);
            Sum = Items.Sum(item => item.SumWithoutDiscounts + item.ExcludedLocalTaxesSum + item.IncludedLocalTaxesSum);

            // Each payment is tested with IsDonation, so every payment lands in exactly one of the
            // two lists.
            Payments = pastOrder.Payments.Where(payment => !payment.IsDonation()).Select(payment => new PastOrderPaymentDto(payment))
                .ToList();
            Donations = pastOrder.Payments.Where(payment => payment.IsDonation()).Select(payment => new PastOrderPaymentDto(payment))
                .ToList();

            if (pastOrder.WriteoffPaymentType != null)
            {
                WriteoffPaymentType = ServiceFactory.Instance.ServerEntities.Get<IPaymentType>(pastOrder.WriteoffPaymentType.Id);
            }
            
            CafeSessionId = pastOrder.CafeSessionId;
        }
        
        public Guid OrderId { get; init; }
        public int Number { get; init; }
        public int TableNumber { get; init; }
        public DateTime OpenTime { get; init; }
        public DateTime CloseTime { get; init; }
        public int CafeSessionNumber { get; init; }
        public DateTime CafeSessionOpenTime { get; init; }
        public Guid CafeSessionId { get; init; }
        public decimal Sum { get; init; }
        public decimal TotalSum { get; init; }
        public int CashRegisterNumber { get; init; }
        public string ExternalNumber { get; init; }
        public IUser Cashier { get; init; }
        public IUser Waiter { get; init; }
        public IList<string> FiscalChequeNumbers { get; init; }
        public IReadOnlyDictionary<string, string> PublicExternalData { get; init; }
        public IReadOnlyCollection<PastOrderItemDto> Items { get; init; }
        public IReadOnlyCollection<PastOrderItemDto> ItemsDeletedWithoutWriteoff { get; init; }
        public IReadOnlyCollection<PastOrderItemDto> ItemsDeletedWithWriteoff { get; init; }
        public IReadOnlyCollection<PastOrderPaymentDto> Payments { get; init; }
        public IReadOnlyCollection<PastOrderPaymentDto> Donations { get; init; }
        public IPaymentType WriteoffPaymentType { get; init; }

        /// <summary>
        /// Measured in ratio units, so 0.01 is one percentage point of discount.
        /// </summary>
        const decimal MaxGeneralDiscountDeviation = 0.01m;

        public bool CompareItemsDiscounts()
        {
            // Fewer than two items cannot differ. Returning early also keeps Max and Min away from
            // an empty list, where they would throw.
            if (Items.Count < 2)
            {
                return true;
            }
            // Each ratio is discounted sum over undiscounted sum, and an item with an undiscounted
            // sum of 0 counts as ratio 0. Ratios 0.9 and 0.895 differ by 0.005 and pass. A free
            // item next to a 0.9 item gives 0.9 and fails.
            var itemsDiscounts = Items
                .Select(x => x.SumWithoutDiscounts == 0 ? 0 : x.SumWithDiscounts / x.SumWithoutDiscounts)
                .ToList();

            var discountDeviation = itemsDiscounts.Max() - itemsDiscounts.Min();
            // The check is strict, so a spread of exactly 0.01 already returns false.
            return discountDeviation < MaxGeneralDiscountDeviation;
        }
    }
}
