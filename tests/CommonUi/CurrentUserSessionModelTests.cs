using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MvcFramework;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class CurrentUserSessionModelTests
    {
        [Fact]
        public void CurrentUserChangedSkipsSessionChangesThatKeepTheSameUser()
        {
            var service = Substitute.For<ICurrentUserService>();
            var model = new CurrentUserSessionModel(service);
            var alice = Substitute.For<IUser>();
            var bob = Substitute.For<IUser>();
            var seen = new List<IUser>();

            using (model.CurrentUserChanged.Subscribe(seen.Add))
            {
                foreach (var user in new[] { alice, alice, bob, null })
                {
                    var session = user == null ? null : Substitute.For<IUserSession>();
                    session?.User.Returns(user);
                    service.ActiveSession.Returns(session);
                    service.ActiveSessionChanged += Raise.Event();
                }
            }

            Assert.Equal(new[] { alice, bob, null }, seen);
            Assert.Null(model.CurrentUser);
        }
    }
}
