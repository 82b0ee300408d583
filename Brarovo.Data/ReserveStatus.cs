/*
 * Defines the three reservation statuses NEW, EATING and CLOSED as fixed singleton instances, each
 * with a string value and an integer id of 1, 2 and 3 in that order. Parse maps a value string
 * back to its instance, and ToString returns the same string, so Parse(s.ToString()) returns s for
 * every status.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Статус резервации
  /// </summary>
  [DataClass( "ReserveStatus" )]
  [EnumClass]
  public class ReserveStatus
  {
    private readonly String __value;
    private readonly Int32 id;
  
    private ReserveStatus( String __value, Int32 id)
    {
      this.id = id;
      this.__value = __value;
    }
    
    public static ReserveStatus Parse( String value )
    {
      // Exact, case-sensitive match: "new", null or any other string throws ArgumentException.
      switch( value )
      {
        case "NEW":
          return NEW;
        case "EATING":
          return EATING;
        case "CLOSED":
          return CLOSED;
        default:
          throw new System.ArgumentException( "Undefined enum constant:" + value );
      }
    }
    
    public static readonly ReserveStatus NEW = new ReserveStatus( "NEW", 1 );
    public static readonly ReserveStatus EATING = new ReserveStatus( "EATING", 2 );
    public static readonly ReserveStatus CLOSED = new ReserveStatus( "CLOSED", 3 );
    
    public static ReserveStatus[] VALUES
    {
      get
      {
        return new ReserveStatus[]
        {
          NEW, 
          EATING, 
          CLOSED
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
    
    
    public override System.String ToString()
    {
        return this.__value;
    }
    
    /// <summary>
    /// Идентификатор для резерваций на сервере
    /// </summary>
    public Int32 Id
    {
        // Returns the integer given at construction, 1 to 3, not an index into VALUES.
        get
        {
            return this.id;
        }
    }
  }
}
