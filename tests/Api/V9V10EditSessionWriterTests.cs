using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The client phone rules of V9's and V10's edit session (internal, reached through their types) that
    /// CreateClient and ChangeClientPhones rest on: exactly one main phone among one or more, each of
    /// 1 to 15 digits after an optional '+', stored cleaned. A phone is written "*" for the main one,
    /// "~" for a missing value.
    /// </summary>
    public class V9V10EditSessionWriterTests
    {
        private static IList Phones(MethodInfo check, string[] phones)
        {
            var dtoType = check.GetParameters()[0].ParameterType.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(dtoType));
            foreach (var phone in phones)
            {
                var dto = Activator.CreateInstance(dtoType);
                dtoType.GetProperty("IsMain").SetValue(dto, phone.StartsWith("*"));
                dtoType.GetProperty("PhoneValue").SetValue(dto, phone == "~" ? null : phone.TrimStart('*'));
                list.Add(dto);
            }
            return list;
        }

        private static MethodInfo Check(string version) =>
            typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.EditSessionWriter", true)
                .GetMethod("PrecheckClientPhones", BindingFlags.Static | BindingFlags.NonPublic);

        [Theory]
        [InlineData("V9", new string[0], "at least one item")]
        [InlineData("V9", new[] { "123", "456" }, "does not contain a main phone")]
        [InlineData("V9", new[] { "*(--)" }, "cannot be null or empty")]
        [InlineData("V10", new[] { "*123", "*456" }, "at most one main phone")]
        [InlineData("V10", new[] { "*123", "~" }, "PhoneValue property is null")]
        [InlineData("V10", new[] { "*+1234567890123456" }, "cannot be greater than 15")]
        public void ClientPhonesBreakingARuleAreRefused(string version, string[] phones, string message)
        {
            var check = Check(version);

            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { Phones(check, phones) }));

            Assert.IsAssignableFrom<ArgumentException>(e.InnerException);
            Assert.Contains(message, e.InnerException.Message);
        }

        [Fact]
        public void ClientPhonesAreStoredCleaned()
        {
            var check = Check("V10");
            var phones = Phones(check, new[] { "*+123456789012345", " 8 (800) 20-1 " });

            check.Invoke(null, new object[] { phones });

            Assert.Equal(new[] { "+123456789012345", "8800201" },
                phones.Cast<object>().Select(p => (string)p.GetType().GetProperty("PhoneValue").GetValue(p)));
        }
    }
}
