/*
 * Snapshots an opened alcohol product for print templates, computing every value once in the
 * constructor. When the product has an alcohol code, its name and capacity come from the
 * product-info service reached through the global service factory; otherwise the capacity is zero
 * and the name falls back to the linked product. Properties only return the stored fields.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Egais;
using Brarovo.CashServer.Services.Data.Washing;
using Brarovo.CashServer.Services.ServicesInterfaces;
using Brarovo.Data;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.PrintTemplates.Reports.TemplateModels;

using IEgaisUnsealProduct = IxteMex.PrintTemplates.Reports.TemplateModels.IEgaisUnsealProduct;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
    /// <inheritdoc />
    internal sealed class EgaisUnsealProduct : IEgaisUnsealProduct
    {
        #region Fields

        /// <summary>
        /// All fields are set once in the constructor and never change.
        /// </summary>
        private readonly string egaisAlcCode;
        private readonly string fullName;
        private readonly decimal capacity;
        private readonly DateTime openTime;
        private readonly string writeoffType;

        #endregion

        #region Constructor

        public EgaisUnsealProduct(Services.Data.IEgaisUnsealProduct egaisUnsealProduct)
        {
            egaisAlcCode = egaisUnsealProduct.EgaisAlcCode;
            openTime = egaisUnsealProduct.OpenTime;
            // The write-off type is stored as its enum name text.
            writeoffType = egaisUnsealProduct.WriteoffType.ToString();

            // The service is queried only when a code is present; a null code takes the fallback
            // branch.
            if (egaisUnsealProduct.EgaisAlcCode != null)
            {
                var egaisProductsInfo = Services.ServiceFactory.Instance.EgaisProductsService
                    .GetEgaisProductsInfo(egaisUnsealProduct.EgaisAlcCode);
                // A missing info record or a packed product gives the catalogue capacity (0 if
                // none); only an explicit Packed of false uses the opened product's own
                // UnpackedAmount. For example, info with Packed false and UnpackedAmount 0.5 gives
                // 0.5, while no info record gives 0.
                capacity = egaisProductsInfo?.Packed != false ? egaisProductsInfo?.Capacity ?? 0 : egaisUnsealProduct.UnpackedAmount ?? 0;
                // An unknown code still yields a non-null name.
                fullName = egaisProductsInfo != null ? egaisProductsInfo.FullName : String.Empty;
            }
            else
            {
                capacity = 0;
                // Without an alcohol code the name comes from the linked product, or is empty when
                // there is none.
                fullName = egaisUnsealProduct.Product != null ? egaisUnsealProduct.Product.Name : String.Empty;
            }
        }
        #endregion

        #region Implementation of IEgaisUnsealProduct

        /// <inheritdoc />
        public string EgaisAlcCode => egaisAlcCode;

        /// <inheritdoc />
        public string FullName => fullName;

        /// <inheritdoc />
        public decimal Capacity => capacity;

        /// <inheritdoc />
        public DateTime OpenTime => openTime;

        /// <inheritdoc />
        public string WriteoffType => writeoffType;

        #endregion
    }
}
