using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's CreateOrder edit action (internal, reached through its type): its argument check refuses a deleted waiter.
    /// </summary>
    public class V7CreateOrderTests
    {
        [Fact]
        public void DeletedWaiterIsRefused()
        {
            var type = typeof(IUser).Assembly.GetType("IxteMex.Api.V7.Editors.Actions.CreateOrder", true);
            var check = type.GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var waiter = Substitute.For<IUser>();
            waiter.Deleted.Returns(true);
            waiter.Name.Returns("Ann");

            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(Activator.CreateInstance(type, true), new object[] { null, waiter, null }));

            Assert.Equal("EntityUsingException", e.InnerException.GetType().Name);
            Assert.Contains("Ann", e.InnerException.Message);
        }
    }
}
