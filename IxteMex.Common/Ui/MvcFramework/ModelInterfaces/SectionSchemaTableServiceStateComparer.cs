/*
 * Orders table service states so that ItemServed always comes last and every other state follows
 * descending enum value. The comparer is shared through a single instance.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class SectionSchemaTableServiceStateComparer : IComparer<TableServiceState>
	{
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
            // Here x and y differ, so a lower x sorts after y, which puts higher values first.
            if (x <= y)
            {
                return 1;
            }
            return -1;
        }

        public static readonly IComparer<TableServiceState> Instance = new SectionSchemaTableServiceStateComparer();
	}
}
