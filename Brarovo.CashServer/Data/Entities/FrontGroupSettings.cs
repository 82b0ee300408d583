/*
 * Group-level front settings entity, marked as an upgradable front root entity. It always uses one
 * fixed InstanceId and holds a single flag about hiding out-of-stock items at the POS.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data.XmlSerialization.Configuration;

namespace Brarovo.CashServer.Data.Entities
{
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class FrontGroupSettings : global::Brarovo.CashServer.Data.Entities.SynchronizedFrontEntity, global::Brarovo.CashServer.Services.Data.IFrontGroupSettings
    {
        #region Constants

        /// <summary>
        /// Fixed identifier that every constructed instance receives through the base constructor.
        /// </summary>
        public static readonly Guid InstanceId = new Guid("7F1A0C3D-6C91-48F2-9C43-6B8E4F1EAF94");

        #endregion

        #region Private fields

        [DefineFieldAccess]
        private bool hideOutOfStockItemsFromPos;

        #endregion

        #region Constructors

        public FrontGroupSettings()
            : base(InstanceId)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The flag is false until it is set.
        /// </summary>
        public bool HideOutOfStockItemsFromPos
        {
            get { return hideOutOfStockItemsFromPos; }
            set { hideOutOfStockItemsFromPos = value; }
        }

        #endregion
    }
}
