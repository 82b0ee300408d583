// Namespaces that callers import (`using`) but take no type from yet; each is declared here so
// those directives resolve. A type written later goes to its own file in the namespace's folder.
namespace Brarovo.Framework.Common.XmlSerialization.ClassSerializers { }
namespace Brarovo.Framework.Common.XmlSerialization.DataContractDeserializer.Attributes { }
namespace Brarovo.Framework.Common.XmlSerialization.DeserializationRules { }
namespace Brarovo.Framework.Common.XmlSerialization.DeserializationStreams { }
namespace Brarovo.Framework.Common.XmlSerialization.Deserializators { }
namespace Brarovo.Framework.Common.XmlSerialization.SerializationStreams { }
namespace Brarovo.Framework.Common.XmlSerialization.XmlConverters { }
