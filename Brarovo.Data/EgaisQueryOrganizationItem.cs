using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Элемент запроса справки об организации
    /// </summary>
    [DataClass("EgaisQueryOrganizationItem")]
    public class EgaisQueryOrganizationItem : EgaisAbstractDocumentItem
    {
        /// <summary>
        /// Marked NotNull, yet the protected constructor leaves it null and the public constructors
        /// do not check it. Only the setter enforces the rule.
        /// </summary>
        [NotNullField]
        private EgaisOrganizationInfo orgInfo;

        private String orgState;

        private String versionWb;

        private List<EgaisAddress> flAddressList;

        protected EgaisQueryOrganizationItem()
        {
        }

        /// <summary>
        /// Создает элемент запроса справки об организации
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="num">Порядковый номер</param>
        /// <param name="supplierProduct">Товар поставщика</param>
        /// <param name="amountUnit">Единица измерения товара</param>
        /// <param name="containerId">Id справочника типов продукции</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        /// <param name="orgInfo">Общая информация об организации</param>
        public EgaisQueryOrganizationItem(Guid id, Int32 num, Product supplierProduct, MeasureUnit amountUnit, Guid? containerId, EgaisProductInfo productInfo, EgaisOrganizationInfo orgInfo) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
        {
            // A null orgInfo passes here without error.
            this.orgInfo = orgInfo;
        }

        /// <summary>
        /// Создает элемент запроса справки об организации
        /// </summary>
        /// <param name="id">id элемента запроса</param>
        /// <param name="productInfo">Информация об алкогольной продукции</param>
        /// <param name="orgInfo">Общая информация об организации</param>
        public EgaisQueryOrganizationItem(Guid id, EgaisProductInfo productInfo, EgaisOrganizationInfo orgInfo) : base(id, productInfo)
        {
            this.orgInfo = orgInfo;
        }

        /// <summary>
        /// Общая информация об организации
        /// </summary>
        public EgaisOrganizationInfo OrgInfo
        {
            get
            {
                return orgInfo;
            }
            set
            {
                // Null is rejected because the field is marked NotNull.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                orgInfo = value;
            }
        }

        /// <summary>
        /// Специфичный статус организации (Y/N)
        /// </summary>
        public String OrgState
        {
            get
            {
                return orgState;
            }
            set
            {
                orgState = value;
            }
        }

        /// <summary>
        /// Версии форматов документов, поддерживаемых организацией
        /// </summary>
        public String VersionWb
        {
            get
            {
                return versionWb;
            }
            set
            {
                versionWb = value;
            }
        }

        /// <summary>
        /// Адреса ФЛ
        /// </summary>
        public List<EgaisAddress> FlAddressList
        {
            get
            {
                // May be null, because no default list is assigned.
                return flAddressList;
            }
            set
            {
                flAddressList = value;
            }
        }
    }
}
