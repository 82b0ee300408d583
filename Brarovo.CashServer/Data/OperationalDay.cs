/*
 * Single root entity, with a fixed ID, that records whether the operational day is open, its start
 * and end times, and a user. It can be locked only through its synchronized-entity form.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class OperationalDay : SynchronizedFrontEntity, IOperationalDay, ILockable
    {
        /// <summary>
        /// The fixed ID means every instance refers to the same single stored entity.
        /// </summary>
        public static readonly Guid InstanceId = new Guid("D61274A9-9120-40b6-BD17-FA815D4EF589");

        public bool IsOpen { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateEnd { get; set; }
        public IUser User { get; set; }

        public OperationalDay() : base(InstanceId) { }


        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        /// <summary>
        /// This entity has no friendly-lock form, so callers of ILockable must handle a null result
        /// here.
        /// </summary>
        public IFriendlyLockable AsFriendlyLockable()
        {
            return null;
        }
    }
}
