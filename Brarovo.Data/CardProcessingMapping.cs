using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Маппинг платежных систем.
    /// </summary>
    [DataClass("CardProcessingMapping")]
    public class CardProcessingMapping : LocalizableNamePersistedEntity
{
        /// <summary>
        /// Для внутреннего использования при десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected CardProcessingMapping() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CardProcessingMapping(Guid id, LocalizableValue name) : base(id, name) { }

        //NOTE!!! NEVER ADD ARGS TO CONSTRUCTOR!!! JUST WORK AFTER C-TOR WITH SET

        [NotNullField, HasDefaultValue]
        private readonly Dictionary<PointOfSale, CardProcessingDevice> pointToDevice = new Dictionary<PointOfSale, CardProcessingDevice>();

        /// <summary>
        /// Соответствие подразделения и устройства.
        /// </summary>
        public Dictionary<PointOfSale, CardProcessingDevice> /*!*/PointToDevice { get { return pointToDevice; } }

        /// <summary>
        /// Readonly with a default instance and no setter, so PointToDevice and PointToSettings are
        /// never null and callers edit them in place. Keys match by PointOfSale equality; a point
        /// may be in one dictionary and not the other, and its settings are untyped objects.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<PointOfSale, object> pointToSettings = new Dictionary<PointOfSale, object>();

        /// <summary>
        /// Соответствие подразделения и специфичных для этого подразделения настроек.
        /// </summary>
        public Dictionary<PointOfSale, object> /*!*/PointToSettings { get { return pointToSettings; } }
}
}
