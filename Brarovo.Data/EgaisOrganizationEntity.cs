using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Организация ЕГАИС
    /// </summary>
    [DataClass("EgaisOrganizationEntity")]
    public class EgaisOrganizationEntity : CachedEntity
    {
        /// <summary>
        /// True, если организация удалена из ЕГАИС ('Х' в файле dictionary)
        /// </summary>
        private Boolean deleted;

        /// <summary>
        /// Идентификатор организации в ЕГАИС
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String clientRegId = "";

        /// <summary>
        /// Название организации
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String fullName = "";

        /// <summary>
        /// Специфичный статус организации (Y/N) (для справочника организаций)
        /// </summary>
        private String orgState;

        /// <summary>
        /// Дата и время формирования мета-информации об организации в форму WayBillv3 (для справочника организаций)
        /// </summary>
        private DateTime? dateUpdatedVersionWb;

        /// <summary>
        /// Версии форматов документов, поддерживаемых организацией (для справочника организаций)
        /// </summary>
        private String versionWb;

        /// <summary>
        /// Дата обновления информации об организации из УТМ v1 (для справочника организаций)
        /// </summary>
        private DateTime? dateUpdatedOrgInfoV1;

        /// <summary>
        /// Информация об организации из УТМ v1 (для справочника организаций)
        /// </summary>
        private EgaisOrganizationInfo orgInfoV1;

        /// <summary>
        /// Дата обновления информации об организации из УТМ v2 (для справочника организаций)
        /// </summary>
        private DateTime? dateUpdatedOrgInfoV2;

        /// <summary>
        /// Информация об организации из УТМ v2 (для справочника организаций)
        /// </summary>
        private EgaisOrganizationInfo orgInfoV2;

        /// <summary>
        /// Фактические адреса (для справочника организаций)
        /// </summary>
        private List<EgaisAddress> flAddressList;

        /// <summary>
        /// Данные для печати специфичного номера лицензии
        /// </summary>
        private String licenseNumberPrintText;

        /// <summary>
        /// Дата и ID пользователя последнего изменения
        /// </summary>
        private OperationInfo modified;

        /// <summary>
        /// The fields here keep their defaults: clientRegId and fullName are "" and deleted is
        /// false.
        /// </summary>
        protected EgaisOrganizationEntity()
        {
        }

        /// <summary>
        /// Создает организацию ЕГАИС
        /// </summary>
        /// <param name="id">id организации</param>
        /// <param name="deleted">True, если организация удалена из ЕГАИС ('Х' в файле dictionary)</param>
        /// <param name="clientRegId">Идентификатор организации в ЕГАИС</param>
        /// <param name="fullName">Название организации</param>
        public EgaisOrganizationEntity(Guid id, Boolean deleted, String clientRegId, String fullName) : base(id)
        {
            // The constructor assigns clientRegId and fullName without a null check. Only the
            // property setters throw on null.
            this.deleted = deleted;
            this.clientRegId = clientRegId;
            this.fullName = fullName;
        }

        /// <summary>
        /// True, если организация удалена из ЕГАИС ('Х' в файле dictionary)
        /// </summary>
        public Boolean Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                deleted = value;
            }
        }

        /// <summary>
        /// Идентификатор организации в ЕГАИС
        /// </summary>
        public String ClientRegId
        {
            get
            {
                return clientRegId;
            }
            set
            {
                // The field is marked NotNull, so null is rejected here. An empty string is still
                // accepted.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                clientRegId = value;
            }
        }

        /// <summary>
        /// Название организации
        /// </summary>
        public String FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                // As with ClientRegId, null is rejected but an empty string is allowed.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                fullName = value;
            }
        }

        /// <summary>
        /// Специфичный статус организации (Y/N) (для справочника организаций)
        /// </summary>
        public String OrgState
        {
            get
            {
                // No check is done on the value. Values other than Y or N, and null, are stored as
                // given.
                return orgState;
            }
            set
            {
                orgState = value;
            }
        }

        /// <summary>
        /// Дата и время формирования мета-информации об организации в форму WayBillv3 (для справочника организаций)
        /// </summary>
        public DateTime? DateUpdatedVersionWb
        {
            get
            {
                return dateUpdatedVersionWb;
            }
            set
            {
                dateUpdatedVersionWb = value;
            }
        }

        /// <summary>
        /// Версии форматов документов, поддерживаемых организацией (для справочника организаций)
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
        /// Дата обновления информации об организации из УТМ v1 (для справочника организаций)
        /// </summary>
        public DateTime? DateUpdatedOrgInfoV1
        {
            get
            {
                return dateUpdatedOrgInfoV1;
            }
            set
            {
                dateUpdatedOrgInfoV1 = value;
            }
        }

        /// <summary>
        /// Информация об организации из УТМ v1 (для справочника организаций)
        /// </summary>
        public EgaisOrganizationInfo OrgInfoV1
        {
            // The V1 and V2 info objects are stored independently of each other, each with its own
            // update date. Setting one does not change the other or either date.
            get
            {
                return orgInfoV1;
            }
            set
            {
                orgInfoV1 = value;
            }
        }

        /// <summary>
        /// Дата обновления информации об организации из УТМ v2 (для справочника организаций)
        /// </summary>
        public DateTime? DateUpdatedOrgInfoV2
        {
            get
            {
                return dateUpdatedOrgInfoV2;
            }
            set
            {
                dateUpdatedOrgInfoV2 = value;
            }
        }

        /// <summary>
        /// Информация об организации из УТМ v2 (для справочника организаций)
        /// </summary>
        public EgaisOrganizationInfo OrgInfoV2
        {
            get
            {
                return orgInfoV2;
            }
            set
            {
                orgInfoV2 = value;
            }
        }

        /// <summary>
        /// Фактические адреса (для справочника организаций)
        /// </summary>
        public List<EgaisAddress> FlAddressList
        {
            get
            {
                // May be null, because nothing here assigns a default list. Callers must check for
                // null before iterating.
                return flAddressList;
            }
            set
            {
                flAddressList = value;
            }
        }

        /// <summary>
        /// Данные для печати специфичного номера лицензии
        /// </summary>
        public String LicenseNumberPrintText
        {
            get
            {
                return licenseNumberPrintText;
            }
            set
            {
                licenseNumberPrintText = value;
            }
        }

        /// <summary>
        /// Дата и ID пользователя последнего изменения
        /// </summary>
        public OperationInfo Modified
        {
            get
            {
                // Not filled automatically. Whoever changes the entity must set this.
                return modified;
            }
            set
            {
                modified = value;
            }
        }
    }
}
