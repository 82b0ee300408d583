using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's edit actions (internal, reached through their types): what they write into the order,
    /// over fakes of the server services they call (and, where V4 and V5 have the same action,
    /// theirs).
    /// </summary>
    public class V7EditActionsTests
    {
        static V7EditActionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData("V4")]
        [InlineData("V5")]
        [InlineData("V7")]
        public void AFlexibleSumDiscountAddedByHandIsTheUsersNotAnAutomaticOne(string version)
        {
            var apply = typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions.AddFlexibleSumDiscount", true)
                .GetMethod("Apply", BindingFlags.Static | BindingFlags.NonPublic);
            var discountType = Substitute.For<IBaseDiscountType>();
            discountType.CreateDiscountItem(Arg.Any<DiscountSource>(), Arg.Any<IAuthData>()).Returns(Substitute.For<ISimpleDiscountItem>());
            var contextType = apply.GetParameters().Last().ParameterType;
            var operations = contextType.GetConstructors().Single(c => c.GetParameters().Length == 2).GetParameters()[1].ParameterType;
            var context = Activator.CreateInstance(contextType, Substitute.For<IUser>(), Enum.ToObject(operations, 0));

            apply.Invoke(null, new[] { 150m, discountType, Substitute.For<IBaseOrderBuilder>(), context });

            discountType.Received(1).CreateDiscountItem(DiscountSource.User, Arg.Any<IAuthData>());
        }
    }
}
