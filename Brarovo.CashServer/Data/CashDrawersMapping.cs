using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// ДШ, получаемые пользователем в начале смены
    /// </summary>
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class CashDrawersMapping : SynchronizedFrontEntity
    {
        /// <summary>
        /// Fixed id: a single mapping record covers all users' cash drawers.
        /// </summary>
        public static readonly Guid InstanceId = new Guid("33FA26BB-3000-4ACD-B955-2ACD505BB86D");

        /// <summary>
        /// Lists held as values are not themselves synchronized; only access to the dictionary
        /// entries is.
        /// </summary>
        private ICloneableDictionary<IUser, List<ICashDrawerHolder>>
           usersWithCashDrawers = new CloneSafeSynchronizedDictionary<IUser, List<ICashDrawerHolder>>();

        private bool useCashDrawersMapping;

        public CashDrawersMapping() : base(InstanceId)
        {
        }
		
        /// <summary>
        /// Пользователь, бывший на смене, 
        /// и его закреплённые за ним ДШ
        /// </summary>
        public IDictionary<IUser, List<ICashDrawerHolder>> UsersWithCashDrawers
        {
            get { return usersWithCashDrawers; }
        }

        /// <summary>
        /// Используется ли маппинг пользователя к ДШ.
        /// Включается в случае, когда имеется привязка дополнительной ДШ.
        /// </summary>        
        public bool UseCashDrawersMapping
        {
            // When false, the user-to-drawer mapping is not used.
            get { return useCashDrawersMapping; }
            set { useCashDrawersMapping = value; }
        }
    }
}
