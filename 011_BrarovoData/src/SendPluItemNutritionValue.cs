/*
 * Nutrition figures attached to a PLU item: calories, protein, fat and carbohydrate. Each is a
 * nullable decimal, so each can be absent independently. The public constructor takes all four,
 * and properties allow later changes.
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
  [DataClass("SendPluItemNutritionValue")]
  public class SendPluItemNutritionValue {
    
    /// <summary>
    /// Null means the value is not given, which is different from zero.
    /// </summary>
    private decimal? calories;
    
    private decimal? protein;
    
    private decimal? fat;
    
    private decimal? carbohydrate;
    
    /// <summary>
    /// Leaves all four values null. It is reachable only from this class or subclasses.
    /// </summary>
    protected SendPluItemNutritionValue() {
    }
    
    /// <summary>
    /// Assigns the four values in the order calories, protein, fat, carbohydrate. All share one
    /// type, so misordered arguments are not caught.
    /// </summary>
    public SendPluItemNutritionValue(decimal? calories, decimal? protein, decimal? fat, decimal? carbohydrate) {
      this.calories = calories;
      this.protein = protein;
      this.fat = fat;
      this.carbohydrate = carbohydrate;
    }
    
    public decimal? Calories {
      get { return this.calories; }
      set { this.calories = value; }
    }
    
    public decimal? Protein {
      get { return this.protein; }
      set { this.protein = value; }
    }
    
    public decimal? Fat {
      get { return this.fat; }
      set { this.fat = value; }
    }
    
    public decimal? Carbohydrate {
      get { return this.carbohydrate; }
      set { this.carbohydrate = value; }
    }
  }
}
