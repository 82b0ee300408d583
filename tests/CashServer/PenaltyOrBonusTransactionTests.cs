using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using TransactionType = Brarovo.Data.TransactionType;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A penalty or bonus written off to an employee (a deletion charged to the deleting user) is a
    /// penalty when its sum is negative and no type is given; a given type decides otherwise.
    /// </summary>
    public class PenaltyOrBonusTransactionTests
    {
        static PenaltyOrBonusTransactionTests()
        {
            Brarovo.Data.EntitiesRegistry.RegisterClasses();
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void NegativeSumIsAPenaltyUnlessTheTypeSaysOtherwise()
        {
            var user = Substitute.For<IUser>();
            var penalty = new PenaltyOrBonusTransaction(DateTime.Now, user, null, -150m, null, null, null, null);
            Assert.Equal(TransactionType.PENALTY, penalty.Type);
            Assert.Equal(-150m, penalty.Sum);

            var bonusType = Substitute.For<IPenaltyOrBonusType>();
            bonusType.TransactionType.Returns(TransactionType.BONUS);
            Assert.Equal(TransactionType.BONUS, new PenaltyOrBonusTransaction(DateTime.Now, user, null, -150m, bonusType, null, null, null).Type);
        }
    }
}
