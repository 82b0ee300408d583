/*
 * Defines a closed set of two operations, ADDITION and SUBSTRACTION, as singleton instances of a
 * class used in place of an enum, each keyed by a string value and a localization resource id
 * built from that value.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Описывает операциии, доступные при использовании процессора трансформации
  /// </summary>
  [DataClass( "ItemOperation" )]
  [EnumClass]
  public class ItemOperation : LocalizableName<ItemOperation>
  {
    private readonly String __value;
  
    private ItemOperation( String __value)
    {
          this.__value = __value;
                // Resource id is the prefix plus the value, so SUBSTRACTION gives
                // "ITEMOPERATION_NAME_SUBSTRACTION".
                this.__nameResId = "ITEMOPERATION_NAME_" + __value;
    }
    
    public static ItemOperation Parse( String value )
    {
      // Matching is exact and case-sensitive: "addition", null or any other string falls to
      // default and throws ArgumentException.
      switch( value )
      {
        case "ADDITION":
          return ADDITION;
        case "SUBSTRACTION":
          return SUBSTRACTION;
        default:
          throw new System.ArgumentException( "Undefined enum constant:" + value );
      }
    }
    
    public static readonly ItemOperation ADDITION = new ItemOperation( "ADDITION" );
    public static readonly ItemOperation SUBSTRACTION = new ItemOperation( "SUBSTRACTION" );
    
    public static ItemOperation[] VALUES
    {
      get
      {
        // Builds a new array on each call, so a caller can change it without affecting the two
        // instances.
        return new ItemOperation[]
        {
          ADDITION, 
          SUBSTRACTION
        };
      }
    }
    
    public String _Value
    {
      get
      {
        return this.__value;
      }
    }
    
        private readonly String __nameResId;
        
        public override string NameResId { get { return __nameResId; } }
    
  }
}
