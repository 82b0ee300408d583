/*
 * Root entity for a region, identified by a Guid and carrying a localizable name. All state is
 * held in LocalizableNamePersistedEntity, and this class only supplies constructors.
 */
using System;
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
  /// The RootEntity attribute is applied here, in addition to the data class name.
  /// </summary>
  [DataClass("Region")]
  [RootEntity]
  public class Region : LocalizableNamePersistedEntity {
    
    /// <summary>
    /// Marked Obsolete without the error flag, so calling it from C# compiles with a warning, not
    /// an error. The id and name are then left to the base's parameterless construction.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public Region() {
    }
    
    /// <summary>
    /// Creates a <see cref="Region"/> object.
    /// </summary>
    /// <param name="id">Unique ID of the created entity</param>
    /// <param name="name">Name of the area</param>
    public Region(Guid id, LocalizableValue name): base(id, name) {
    }
  }
}
