// Namespaces that callers import (`using`) but take no type from yet; each is declared here so
// those directives resolve. A type written later goes to its own file in the namespace's folder.
namespace Brarovo.Framework.Attributes.Cloneability { }
namespace Brarovo.Framework.Attributes.DAL { }
namespace Brarovo.Framework.Attributes.DI { }
namespace Brarovo.Framework.Attributes.Data { }
namespace Brarovo.Framework.Attributes.DataAccess { }
namespace Brarovo.Framework.Attributes.DataContracts { }
namespace Brarovo.Framework.Attributes.DataStructures { }
namespace Brarovo.Framework.Attributes.DbKeys { }
namespace Brarovo.Framework.Attributes.Debug { }
namespace Brarovo.Framework.Attributes.DependencyInjection { }
namespace Brarovo.Framework.Attributes.Diagnostics { }
namespace Brarovo.Framework.Attributes.ExpressionSerializer { }
namespace Brarovo.Framework.Attributes.GuardProxy { }
namespace Brarovo.Framework.Attributes.Infrastructure { }
namespace Brarovo.Framework.Attributes.Localization { }
namespace Brarovo.Framework.Attributes.OperationContracts { }
namespace Brarovo.Framework.Attributes.Permissions { }
namespace Brarovo.Framework.Attributes.Print { }
namespace Brarovo.Framework.Attributes.Serialization { }
namespace Brarovo.Framework.Attributes.XmlSerialization { }
