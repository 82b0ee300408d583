/*
 * Single shared comparer that orders table service states so that ItemServed sorts last and the
 * other states sort from higher to lower underlying value.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public sealed class SectionSchemaTableServiceStateComparer : IComparer<TableServiceState>
  {
    public static readonly IComparer<TableServiceState> Instance = new SectionSchemaTableServiceStateComparer();

    private SectionSchemaTableServiceStateComparer()
    {
    }

    public int Compare(TableServiceState x, TableServiceState y)
    {
      if (x == y)
      {
        return 0;
      }

      if (x == TableServiceState.ItemServed)
      {
        return 1;
      }

      if (y == TableServiceState.ItemServed)
      {
        return -1;
      }

      // x and y differ here, so x < y returns 1 and puts x after y.
      return x <= y ? 1 : -1;
    }
  }
}
