/*
 * Single root entity, with a fixed ID, that maps each user to their personal settings information.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class PersonalSettings : SynchronizedFrontEntity
    {
        public static readonly Guid InstanceId = new Guid("E9058D28-7681-42F7-BA6F-68D3749A67D2");

        private readonly ICloneableDictionary<IUser, PersonalSettingInfo> usersWithSettings = new CloneSafeSynchronizedDictionary<IUser, PersonalSettingInfo>();

        public PersonalSettings() : base(InstanceId) { }

        /// <summary>
        /// Returns the backing dictionary itself. Adding or removing entries here changes the
        /// entity directly.
        /// </summary>
        public IDictionary<IUser, PersonalSettingInfo> UsersWithSettings
        {
            get { return usersWithSettings; }
        }
    }
}
