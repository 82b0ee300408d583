/*
 * Treats two WPF sizes as equal when DoubleUtil finds both their widths and their heights close.
 */
using System.Windows;
using IxteMex.Common.Core;

namespace IxteMex.Common.Ui.Extensions
{
	public static class SizeExtensions
	{
		public static bool IsCloseTo(this Size value1, Size value2)
		{
			return DoubleUtil.AreClose(value1.Width, value2.Width) && DoubleUtil.AreClose(value1.Height, value2.Height);
		}
	}
}
