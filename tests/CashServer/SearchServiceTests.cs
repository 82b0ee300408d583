using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.Common;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The search service's address search (Services/SearchService, internal): the plug-ins'
    /// external address hints become addresses on the predefined empty street.
    /// </summary>
    public class SearchServiceTests
    {
        [Fact]
        public void AnExternalAddressHintBecomesAFreeTextAddressOnTheEmptyStreet()
        {
            var extensions = ServiceProviderFactory.Extensions;
            Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>> provider = query => query == "Lenina 5"
                ? new[]
                {
                    ("Moscow", "city", "Lenina st.", "st", 55.7m, 37.6m, "3", ("rear", "2", "5", "1", "", "", (int?)4)),
                    ("Tver", "city", "Lenina av.", "av", 56.8m, 35.9m, (string)null, ((string)null, (string)null, (string)null, (string)null, (string)null, (string)null, (int?)null))
                }
                : new (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[0];
            using ((IDisposable)extensions.GetType().GetMethod("RegisterExternalAddressSearchProvider").Invoke(extensions, new object[] { provider, "test" }))
            {
                var service = (ISearchService)FormatterServices.GetUninitializedObject(
                    typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.SearchService", true));

                var addresses = service.SearchAddress("Lenina 5").ToList();

                Assert.Equal(new[]
                {
                    "Lenina st.||5|1||2|3|rear|Lenina st.|Moscow",
                    "Lenina av.||-||||||Lenina av.|Tver"
                }, addresses.Select(a => string.Join("|", a.Line1, a.Line2, a.House, a.Building, a.Flat, a.Entrance, a.Floor, a.AdditionalInfo, a.HintTitle, a.HintSubtitle)));
                Assert.All(addresses, a => Assert.Equal(PredefinedGuids.EMPTY_STREET_ID.Id, ((Address)a).Street.Id));
            }
        }
    }
}
