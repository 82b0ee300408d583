/*
 * Single root entity, with a fixed ID, that maps each user to their personal session information.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class PersonalSessions : SynchronizedFrontEntity
    {
        public static readonly Guid InstanceId = new Guid("C7C6E688-D9AC-4B32-85A1-CAC1577CB5AD");

        private readonly ICloneableDictionary<IUser, PersonalSessionInfo> usersWithSessions = new CloneSafeSynchronizedDictionary<IUser, PersonalSessionInfo>();

        public PersonalSessions() : base(InstanceId) { }

        /// <summary>
        /// Returns the entity's own dictionary, not a copy. Changes made through it change the
        /// entity's contents directly.
        /// </summary>
        public IDictionary<IUser, PersonalSessionInfo> UsersWithSessions 
        {
            get { return usersWithSessions; }
        }
    }
}
