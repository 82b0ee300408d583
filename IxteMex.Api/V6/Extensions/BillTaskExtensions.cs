/*
 * Converts the cash server's internal bill task into the API BillTask. Sale lines are copied one
 * by one into ChequeSale objects, skipping comment lines. The resulting list goes into the
 * BillTask constructor together with the task's totals, table and order numbers, print flags, text
 * before and after the cheque, id and cashier data. Transfer type and contractor are converted by
 * their own ConvertToApi extensions.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;

    /// <summary>
    /// The <see cref="BillTask"/> extensions.
    /// </summary>
    public static class BillTaskExtensions
    {
        /// <summary>
        /// Преобразовать объект внутреннего представления задания агента в объект представления АПИ.
        /// </summary>
        /// <param name="task">
        /// Объект внутреннего представления задания.
        /// </param>
        /// <returns>
        /// Объект представления АПИ задания агента.
        /// </returns>
        public static BillTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.BillTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // A null Sales collection yields an empty list rather than null, so the API object
            // gets a list in every case.
            var sales = new List<ChequeSale>();
            if (task.Sales != null)
            {
                foreach (var sale in task.Sales)
                {
                    // Comment lines are dropped, so the API sale list can be shorter than the
                    // internal one; for example, three sales including one comment line give two
                    // ChequeSale objects.
                    if (!sale.IsComment)
                    {
                        // Contractor is converted only when present and otherwise stays null.
                        // Warning 618 (use of an obsolete member) is suppressed only around the
                        // TransferType assignment.
                        sales.Add(new ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId)
                        {
                            IsTaxable = sale.IsTaxable,
                            Comment = sale.Comment,
                            CommodityCode = sale.CommodityCode,
                            Discount = sale.Discount,
                            Increase = sale.Increase,
#pragma warning disable 618
                            TransferType = sale.TransferType.ConvertToApi(),
#pragma warning restore 618
                            ItemCategory = sale.ItemCategory,
                            Contractor = sale.Contractor?.ConvertToApi(),
                            GtinCode = sale.GtinCode,
                            ProductId = sale.ProductId
                        });
                    }
                }
            }

            var billTask = new BillTask(
                task.Storno,
                task.IsCancellation,
                sales,
                task.CancellingSaleNumber,
                task.Discount,
                task.Increase,
                task.ResultSum,
                task.DiscountSum,
                task.IncreaseSum,
                task.TableNumber,
                task.OrderNum,
                task.TableNum,
                task.PrintNds,
                task.PrintArticle,
                task.TextAfterChequeString,
                task.TextBeforeChequeString,
                task.Id,
                task.CashierName,
                task.CashierId,
                task.CashierTaxpayerId
                )
            {
                Sales = sales
            };

            return billTask;
        }
    }
}
