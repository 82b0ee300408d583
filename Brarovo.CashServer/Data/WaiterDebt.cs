/*
 * Single root entity holding a debt sum for each pair of waiter and cash register. AddItem creates
 * an entry, and ChangeItem adjusts an existing one, removing it once its balance would reach zero.
 * Together they keep zero balances out of the dictionary. The entity can be locked only through
 * its synchronized form.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity]
    public sealed class WaiterDebt : SynchronizedFrontEntity, IWaiterDebt, ILockable
    {
        public static readonly Guid InstanceId = new Guid("3D49AB9E-5353-4F30-A67E-E3E80EE1E2F5");

        private ICloneableDictionary<UserAndCashRegister, decimal> items =
            new CloneSafeSynchronizedDictionary<UserAndCashRegister, decimal>();

        public WaiterDebt(): base(InstanceId){}

        /// <summary>
        /// Callers read the items through AsReadOnly. The methods shown here that change them are
        /// AddItem and ChangeItem.
        /// </summary>
        public IDictionary<UserAndCashRegister, decimal> Items => items.AsReadOnly();

        public void AddItem(IUser waiter, ICashRegister cashRegister, decimal sum)
        {
            if (waiter == null)
            {
                throw new ArgumentNullException("waiter");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            // A zero sum is rejected, in line with ChangeItem, which removes entries instead of
            // keeping them at zero.
            if (sum == 0)
            {
                throw new ArgumentException("waiter");
            }

            // Add throws if the pair already has an entry, so an existing pair must be updated
            // with ChangeItem instead.
            items.Add(new UserAndCashRegister(waiter, cashRegister), sum);
        }

        public void ChangeItem(IUser waiter, ICashRegister cashRegister, decimal sum)
        {
            if (waiter == null)
            {
                throw new ArgumentNullException("waiter");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            var key = new UserAndCashRegister(waiter, cashRegister);
            // The pair must already exist, because reading a missing key through the indexer
            // throws KeyNotFoundException. For example, a stored 150 with sum -150 removes the
            // entry, while a stored 150 with sum 50 becomes 200.
            if (items[key] == -sum)
            {
                items.Remove(key);
            }
            else
            {
                items[key] += sum;
            }
        }

        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        /// <summary>
        /// This entity has no friendly-lock form, so callers must handle a null result.
        /// </summary>
        public IFriendlyLockable AsFriendlyLockable()
        {
            return null;
        }
    }
}
