using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security.Permissions;
using CredentialManagement;
using NodaTime;
using Brarovo.Common.Data;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Cloneable;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Connections;
using Brarovo.Framework.Common.Properties;
using Brarovo.Framework.Common.RemotingProcessing;
using Brarovo.Framework.Common.Reports;
using Brarovo.Framework.Common.Resources;
using Brarovo.Framework.Common.Settings;
using Brarovo.Framework.Data;
using Brarovo.Framework.Helpers;
using Brarovo.Framework.Resources;
using Brarovo.Framework.Security;
using Enumerable = System.Linq.Enumerable;

namespace Brarovo.Data {
  /// <summary>
  /// Driver type for ShtrihPrint scales. It has no members of its own.
  /// </summary>
  [DataClass("ShtrihPrintScaleDriver")]
  public partial class ShtrihPrintScaleDriver : ScaleDeviceDriver {
  }
}
