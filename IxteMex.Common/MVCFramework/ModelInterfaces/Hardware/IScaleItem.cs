namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IScaleItem
	{
		string Name { get; }

		/// <summary>
		/// -1 for external scales.
		/// </summary>
		int Index { get; }

		bool SupportsTcp { get; }
	}
}
