/*
 * Transfer object pairing a Reserve with the prepayment sum inherited from ReserveDeliveryDto. The
 * public constructor sets both values, and each can be changed later through its property.
 */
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
  [DataClass("ReserveDto")]
  public class ReserveDto : ReserveDeliveryDto {
    
    /// <summary>
    /// The reservation being carried. It is held by reference, so edits to the Reserve show through
    /// this object.
    /// </summary>
    private Reserve reserve;
    
    /// <summary>
    /// Leaves both reserve and prepaySum null.
    /// </summary>
    protected ReserveDto() {
    }
    
    /// <summary>
    /// Forwards the prepayment to the base constructor first, then stores the reservation.
    /// </summary>
    public ReserveDto(decimal? prepaySum, Reserve reserve): base(prepaySum) {
      this.reserve = reserve;
    }
    
    public Reserve Reserve {
      get { return this.reserve; }
      set { this.reserve = value; }
    }
  }
}
