/*
 * Describes one PLU entry to send to a scale. It holds an optional item id, integer codes, a name,
 * integer price and tare, an expiration value, text fields and a nested nutrition record. The
 * public constructor fills every field in one call, and each value can be changed afterwards. No
 * field is validated.
 */
using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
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
  [DataClass("SendPluItem")]
  public class SendPluItem {
    
    /// <summary>
    /// Nullable Guid. SendPluItemResult carries a field of the same type and name.
    /// </summary>
    private Guid? pluItemId;
    
    private long department;
    
    private long quickNo;
    
    private long itemNo;
    
    private string name;
    
    /// <summary>
    /// Stored as a long, so it holds whole numbers only; any scaling of the price is up to the code
    /// that fills it.
    /// </summary>
    private long price;
    
    private long weightTare;
    
    /// <summary>
    /// A long rather than a date type, so its unit is set by whoever builds the item.
    /// </summary>
    private long expirationDate;
    
    private string description;
    
    private string foodValue;
    
    /// <summary>
    /// Nested nutrition record. It may be null, in which case no nutrition data is attached.
    /// </summary>
    private SendPluItemNutritionValue nutritionValue;
    
    /// <summary>
    /// Leaves references null and numbers at zero. Only this class and subclasses can call it.
    /// </summary>
    protected SendPluItem() {
    }
    
    /// <summary>
    /// Copies all eleven arguments in parameter order. Several adjacent long parameters share a
    /// type, so misordered arguments compile without error.
    /// </summary>
    public SendPluItem(Guid? pluItemId, long department, long quickNo, long itemNo, string name, long price, long weightTare, long expirationDate, string description, string foodValue, SendPluItemNutritionValue nutritionValue) {
      this.pluItemId = pluItemId;
      this.department = department;
      this.quickNo = quickNo;
      this.itemNo = itemNo;
      this.name = name;
      this.price = price;
      this.weightTare = weightTare;
      this.expirationDate = expirationDate;
      this.description = description;
      this.foodValue = foodValue;
      this.nutritionValue = nutritionValue;
    }
    
    public Guid? PluItemId {
      get { return this.pluItemId; }
      set { this.pluItemId = value; }
    }
    
    public long Department {
      get { return this.department; }
      set { this.department = value; }
    }
    
    public long QuickNo {
      get { return this.quickNo; }
      set { this.quickNo = value; }
    }
    
    public long ItemNo {
      get { return this.itemNo; }
      set { this.itemNo = value; }
    }
    
    public string Name {
      get { return this.name; }
      set { this.name = value; }
    }
    
    public long Price {
      get { return this.price; }
      set { this.price = value; }
    }
    
    public long WeightTare {
      get { return this.weightTare; }
      set { this.weightTare = value; }
    }
    
    public long ExpirationDate {
      get { return this.expirationDate; }
      set { this.expirationDate = value; }
    }
    
    public string Description {
      get { return this.description; }
      set { this.description = value; }
    }
    
    public string FoodValue {
      get { return this.foodValue; }
      set { this.foodValue = value; }
    }
    
    public SendPluItemNutritionValue NutritionValue {
      get { return this.nutritionValue; }
      set { this.nutritionValue = value; }
    }
  }
}
