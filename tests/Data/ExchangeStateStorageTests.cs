using System;
using System.IO;
using IxteMex.Api.Delivery;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class ExchangeStateStorageTests
    {
        /// <summary>The delivery plug-in's state store is internal; it is made through its type.</summary>
        private static IDisposable Open(string path, Guid frontDatabaseId) =>
            (IDisposable)Activator.CreateInstance(typeof(IMaxKnownRevisions).Assembly.GetType("IxteMex.Api.Delivery.ExchangeStateStorage", true),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { path, frontDatabaseId }, null);

        private static IMaxKnownRevisions Revisions(IDisposable storage) =>
            (IMaxKnownRevisions)storage.GetType().GetMethod("GetMaxKnownRevisions").Invoke(storage, null);

        [Fact]
        public void AStoreReopenedForAnotherFrontDatabaseForgetsTheOrdersSyncRevisionOnly()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
            try
            {
                var front = Guid.NewGuid();
                using (var storage = Open(path, front))
                {
                    storage.GetType().GetMethod("SaveMaxKnowRevisions").Invoke(storage, new object[] { 7, 9 });
                }

                using (var storage = Open(path, front))
                {
                    Assert.Equal(7, Revisions(storage).MaxServerKnownOrdersSyncRevision);
                }

                var otherFront = Guid.NewGuid();
                using (var storage = Open(path, otherFront))
                {
                    var revisions = Revisions(storage);
                    Assert.Equal(0, revisions.MaxServerKnownOrdersSyncRevision);
                    Assert.Equal(9, revisions.MaxKnownServerRevision);
                    Assert.Equal(otherFront, revisions.FrontDatabaseId);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
