using System;
using System.IO;
using System.Xml;
using Brarovo.CashServer.Configs;
using Brarovo.Framework.Xml;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// config.xml as the cash server reads it: an old file's server address parts are merged into
    /// the one server URL (and Load saves the file again when that happened), and a too short
    /// kitchen order lifetime is raised to its minimum, a zero one gives the default.
    /// </summary>
    public class SerializableConfigTests
    {
        private static SerializableConfig Read(string xml)
        {
            SerializableConfig config = null;
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                Assert.Equal(LoadState.Success, ObjectStateSaver.LoadObject(reader, typeof(SerializableConfig), ref config));
            }
            return config;
        }

        [Fact]
        public void OldServerAddressPartsBecomeTheServerUrlWhichIsSavedAlone()
        {
            var config = Read("<config><serverAddr>10.0.0.5</serverAddr><serverPort>9090</serverPort>" +
                              "<serverSubUrl>/rms</serverSubUrl></config>");
            Assert.Equal(new Uri("http://10.0.0.5:9090/rms"), config.ServerUrl);

            var writer = new StringWriter();
            Assert.True(ObjectStateSaver.SaveObjectState(writer, config));
            var saved = writer.ToString();
            Assert.DoesNotContain("<serverPort>", saved);
            Assert.Equal(config.ServerUrl, Read(saved).ServerUrl);
        }

        [Fact]
        public void KitchenOrderObsolescenceIsRaisedToAMinuteAndZeroGivesTheDefault()
        {
            Assert.Equal(TimeSpan.FromMinutes(1), Read("<config><kitchenOrderObsolescenceDuration>00:00:20</kitchenOrderObsolescenceDuration></config>")
                .KitchenOrderObsolescenceDuration);
            Assert.Equal(TimeSpan.FromHours(1), Read("<config><kitchenOrderObsolescenceDuration>00:00:00</kitchenOrderObsolescenceDuration></config>")
                .KitchenOrderObsolescenceDuration);
        }
    }
}
