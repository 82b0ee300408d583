using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Egais {
    /// <summary>
    /// Объект передачи данных для информации по вскрытой алкогольной продукции, которая подлежит передаче в ЕГАИС.
    /// </summary>
    [DataContract]
    internal sealed class EgaisUnsealProductDto {
        /// <summary>
        /// Идентификатор товара.
        /// </summary>
        [DataMember]
        public Guid? ProductId { get; set; }

        /// <summary>
        /// Код алкогольного товара в ЕГАИС (без пробелов)
        /// </summary>
        [DataMember]
        public string EgaisAlcCode { get; set; }

        /// <summary>
        ///     Штрих-код товара
        /// </summary>
        [DataMember]
        public string ProductBarCode { get; set; }

        /// <summary>
        /// Код акцизной марки 
        /// </summary>
        [DataMember]
        public string EgaisMarkCode { get; set; }
        
        /// <summary>
        /// Тип списания.
        /// </summary>
        [DataMember]
        public EgaisShopWriteoffType WriteoffType { get; set; }

        /// <summary>
        /// ФСРАР код организации, в которой была вскрыта продукция.
        /// </summary>
        [DataMember]
        public string FsRarIdOrganization { get; set; }
        
        /// <summary>
        /// Время вскрытия.
        /// </summary>
        [DataMember]
        public DateTime OpenTime { get; set; }
    
        /// <summary>
        /// Количество вскрытой продукции, измеряется в долях.
        /// Песочница требует тип: string.
        /// </summary>
        [DataMember] 
        public decimal? UnpackedAmount { get; set; }
        
        /// <summary>
        /// Объем алкогольной продукции, измеряется в мл.
        /// Песочница требует тип: string.
        /// </summary>
        [DataMember]
        public int? Volume { get; set; }

        /// <summary>
        /// Builds the serializable snapshot of one opened bottle from the data-layer record; throws
        /// on a null record.
        /// </summary>
        internal static EgaisUnsealProductDto CreateFrom(IEgaisUnsealProduct product) {
            if (product == null)
                throw new ArgumentNullException(
                    paramName: nameof(product)
                );

            // The write-off type is converted here, so an unmapped type throws and no DTO is
            // produced.
            return new EgaisUnsealProductDto {
                ProductId = ((IWithId<Guid>) product.Product)?.Id,
                EgaisAlcCode = product.EgaisAlcCode,
                ProductBarCode = product.ProductBarCode,
                EgaisMarkCode = product.EgaisMarkCode,
                WriteoffType = product.WriteoffType.Convert(),
                FsRarIdOrganization = product.FsRarIdOrganization,
                OpenTime = product.OpenTime,
                UnpackedAmount = product.UnpackedAmount,
                Volume = product.Volume
            };
        }
    }
}
