/*
 * Front-wide settings entity, marked as an upgradable front root entity. It always passes the same
 * fixed InstanceId to its base, so every instance has one identity. It holds an optional manual
 * time-peak flag and the identifier and last load time of the front's kitchen settings.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data.XmlSerialization.Configuration;

namespace Brarovo.CashServer.Data.Entities
{
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class FrontCommonSettings : global::Brarovo.CashServer.Data.Entities.SynchronizedFrontEntity, global::Brarovo.CashServer.Services.Data.IFrontCommonSettings
    {
        #region Constants

        /// <summary>
        /// Fixed identifier that every constructed instance receives through the base constructor.
        /// </summary>
        public static readonly Guid InstanceId = new Guid("377F42BE-61B9-4537-91AB-36C90D54941A");

        #endregion

        #region Private fields

        /// <summary>
        /// Nullable, so null is a state separate from both true and false.
        /// </summary>
        private bool? isManualTimePeak;
        private Guid kitchenSettingsGuid; //NOTE: ИД настроек кухни на фронте
		private DateTime kitchenSettingsModified;

		#endregion

        #region Constructors

        public FrontCommonSettings()
            : base(InstanceId)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Plain pass-through to the nullable field, with no validation or default.
        /// </summary>
        public bool? IsManualTimePeak
        {
            get { return isManualTimePeak; }
            set { isManualTimePeak = value; }
        }

        /// <summary>
        ///     Последнее время загрузки настроек кухни
        /// </summary>
        public DateTime KitchenSettingsModified
        {
            // Plain pass-through; the field starts as DateTime.MinValue until it is assigned.
            get { return kitchenSettingsModified; }
            set { kitchenSettingsModified = value; }
        }

        /// <summary>
        ///     ИД настроек кухни на фронте
        /// </summary>
        public Guid KitchenSettingsGuid
        {
            get { return kitchenSettingsGuid; }
            set { kitchenSettingsGuid = value; }
        }

        #endregion
    }
}
