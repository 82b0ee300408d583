/*
 * Root persisted entity that holds the braratroCard5 connection settings: a main server address,
 * two payment types and a map of per-department settings. Fields marked NotNullField are guarded
 * in their setters, which throw ArgumentNullException on null. The department map has no setter,
 * so callers change its entries in place.
 */
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary> Настройки для работы с braratroCard5 </summary>
    [Brarovo.Framework.Data.RootEntity]
    [Brarovo.Framework.Data.DataClass("BraratroCard5Settings")]
    public class BraratroCard5Settings : Brarovo.Framework.Data.PersistedEntity
    {
        /// <summary>
        /// After the parameterless constructor both payment types stay null until they are assigned
        /// through the constructor with arguments or through the setters.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        private ExternalApiPaymentType relatedType;
        [Brarovo.Framework.Data.NotNullField]
        private ExternalApiPaymentType relatedTypeForDiscount;
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private string mainServerAddress = "";
        /// <summary>
        /// The map is readonly and created at declaration, so it is never replaced and never null.
        /// Lookups follow the key's Equals and GetHashCode.
        /// </summary>
        [Brarovo.Framework.Data.NotNullField]
        [Brarovo.Framework.Data.HasDefaultValue]
        private readonly Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings> departmentSpecific = new Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings>();

        /// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public BraratroCard5Settings()
        {
        }

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard5Settings(
			System.Guid id,
			string mainServerAddress,
			ExternalApiPaymentType relatedType,
			ExternalApiPaymentType relatedTypeForDiscount
		)
		:
			base(id)
        {
			// Arguments are stored as given, without the null checks that the setters make.
			this.mainServerAddress = mainServerAddress;
			this.relatedType = relatedType;
            this.relatedTypeForDiscount = relatedTypeForDiscount;
        }

        /// <summary>
        /// Адрес "общего" сервера из сети (локальной).
        /// </summary>
        public string MainServerAddress
        {
            get { return mainServerAddress; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                mainServerAddress = value;
            }
        }

        /// <summary> Индивидуальные настройки департаментов </summary>
        public Dictionary<DepartmentEntity, BraratroCard5DepartmentSettings> DepartmentSpecific
        {
            // Returns the live dictionary, not a copy, so adding or removing a department here
            // changes this entity.
            get { return departmentSpecific; }
        }

        /// <summary>
        /// Тип платежа для расчетов по карте braratroCard5
        /// </summary>
        public ExternalApiPaymentType RelatedType
        {
            get { return relatedType; }
            set
            {
                // ReferenceEquals tests for a null reference even if ExternalApiPaymentType
                // overloads the == operator.
                if (ReferenceEquals(value, null))
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                relatedType = value;
            }
        }

        /// <summary>
        /// Тип платежа для расчетов по карте braratroCard5
        /// </summary>
        public ExternalApiPaymentType RelatedTypeForDiscount
        {
            get { return relatedTypeForDiscount; }
            set
            {
                // Same reference check as in RelatedType, so a null assigned through either setter
                // throws and the field keeps its old value.
                if (ReferenceEquals(value, null))
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                relatedTypeForDiscount = value;
            }
        }
    }
}
