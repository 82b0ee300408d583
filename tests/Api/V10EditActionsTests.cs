using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's edit actions (internal, reached through their types): the argument checks they run
    /// before writing a change.
    /// </summary>
    public class V10EditActionsTests
    {
        [Theory]
        [InlineData(null, null, false)]
        [InlineData("Demo Restaurant", null, false)]
        [InlineData(null, "7701", true)]
        public void AClientsOrganizationDetailsNeedANameUnlessTheyAreCleared(string name, string code, bool refused)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api.V10.Editors.Actions.ChangeClientOrganizationDetailsInfo", true), true);
            var client = action.GetType().GetProperty("Client");
            client.SetValue(action, Substitute.For(new[] { client.PropertyType }, new object[0]));
            action.GetType().GetProperty("Name").SetValue(action, name);
            action.GetType().GetProperty("Code").SetValue(action, code);
            var preCheck = action.GetType().GetInterface("IEditActionBase").GetMethod("PreCheckArguments");

            var e = Record.Exception(() => preCheck.Invoke(action, new object[] { null }));

            Assert.Equal(refused, e?.InnerException?.GetType().Name == "ConstraintViolationException");
            Assert.Equal(refused, e != null);
        }
    }
}
