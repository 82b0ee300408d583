using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Model.PersonalInformation;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class MonthIncentiveProgramInfoTests
    {
        static MonthIncentiveProgramInfoTests()
        {
            // The row reads the program's settings through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void AResultOfNoSessionIsDatedByTheProgramsModificationAndNumberedByItsRevision()
        {
            var program = new IncentiveProgram(Guid.NewGuid(), null) { Modified = new DateTime(2026, 3, 1, 12, 0, 0), Revision = 17 };
            var settings = Substitute.For<IIncentiveProgram>();
            settings.RevenueCalculationType.Returns(RevenueCalculationType.MONTH);
            settings.RevenueKpiType.Returns(RevenueKpiType.PERCENT_OF_TOTAL_REVENUE);
            settings.RevenueLevelNames.Returns(new Dictionary<decimal, string>());
#pragma warning disable 618
            ServiceFactory.Instance.ServerEntities.Get<IIncentiveProgram>(program.Id).Returns(settings);
#pragma warning restore 618

            var info = new MonthIncentiveProgramInfo(new ProgramDescription(program, null, 100m, null, null, 90m, 90m, null, false));

            Assert.False(info.BySession);
            Assert.Equal(program.Modified, info.Date);
            Assert.Equal(17, info.SessionNumber);
        }
    }
}
