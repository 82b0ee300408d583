using System.Reflection;
using Brarovo.Framework.Common.XmlSerialization;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public sealed class SerializerIgnoredMemberTests
    {
        public class Driver
        {
            public string device = "COM1";
            public int port = 5;
        }

        public sealed class HiddenDeviceDriver : Driver
        {
        }

        /// <summary>The cash server hides a base class's field for the listed driver classes only.</summary>
        [Fact]
        public void RegisteredField_IsLeftOutOfThatClassOnly()
        {
            var device = typeof(Driver).GetField("device", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Serializer.RegisterIgnoredMemberForType(typeof(HiddenDeviceDriver), device);

            var hidden = Serializer.GetXmlText(new HiddenDeviceDriver());
            Assert.DoesNotContain("<device>", hidden);
            Assert.Contains("<port>5</port>", hidden);
            Assert.Contains("<device>COM1</device>", Serializer.GetXmlText(new Driver()));
        }
    }
}
