using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core.Collections;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class StringSearchCollectionTests
    {
        [Fact]
        public void ShowsOnlyMatchesOfTheSearchStringAndEverythingOnceItIsEmpty()
        {
            var source = new ObservableCollection<string> { "Borscht", "Pelmeni", "Caesar salad", "Greek salad" };
            var algorithm = new SearchAlgorithm<string>().AddProperty(s => s, PropertySearchMode.StartsWithWord).Freeze();

            using (var found = StringSearchCollection<string>.Create(source, algorithm))
            {
                found.SetSearchString("sal");
                Assert.Equal(new[] { "Caesar salad", "Greek salad" }, found.ToArray());

                found.SetSearchString("alad");
                Assert.Empty(found);

                found.SetSearchString(string.Empty);
                Assert.Equal(source, found.ToArray());
            }
        }
    }
}
