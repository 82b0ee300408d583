extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;

namespace IxteMex.Api.V6.Data.ProductStocks
{
    /// <summary>
    /// Stock of one product. It holds a list of batches plus CookDebt, a decimal that round-trips
    /// exactly.
    /// </summary>
    [Serializable]
    internal sealed class ProductStock: IProductStock, ISerializable
    {
        public ProductStock()
        {
        }

        public IProduct Product { get; set; }

        /// <summary>
        /// Internal setter: outside code sees the batches read-only. The list object is serialized
        /// as assigned, and may be null.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IProductBatch> Batches { get; internal set; }

        public decimal CookDebt { get; set; }

        /// <summary>
        /// The decimal cast on CookDebt throws if the stored value has a different type, such as a
        /// double.
        /// </summary>
        private ProductStock(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
            Batches = (System.Collections.Generic.IReadOnlyList<IProductBatch>) info.GetValue(
                "Batches",
                typeof(System.Collections.Generic.IReadOnlyList<IProductBatch>));
            CookDebt = (decimal) info.GetValue("CookDebt", typeof(decimal));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Product", Product);
            info.AddValue("Batches", Batches);
            info.AddValue("CookDebt", CookDebt);
        }
    }
}
