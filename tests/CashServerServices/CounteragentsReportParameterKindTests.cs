using Brarovo.CashServer.Services.Data.Reports;
using UserType = Brarovo.Data.UserType;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class CounteragentsReportParameterKindTests
    {
        [Fact]
        public void AUserWithSeveralTypesMatchesEachOfItsKinds()
        {
            // The counteragents report filter keeps an employee who is also a supplier under both kinds.
            var userType = UserType.EMPLOYEE | UserType.SUPPLIER;
            Assert.True(CounteragentsReportParameterKind.Employee.IsCompatibleWith(userType));
            Assert.True(CounteragentsReportParameterKind.Supplier.IsCompatibleWith(userType));
            Assert.False(CounteragentsReportParameterKind.Client.IsCompatibleWith(userType));
            Assert.Equal(UserType.CLIENT, CounteragentsReportParameterKind.Client.ToUserType());
        }
    }
}
