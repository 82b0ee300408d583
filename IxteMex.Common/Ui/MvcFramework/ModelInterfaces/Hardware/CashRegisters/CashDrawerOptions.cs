namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// A way of opening the cash drawer that the driver offers: its shown name and the value the
    /// driver settings store.
    /// </summary>
    public sealed class CashDrawerOptions
    {
        public CashDrawerOptions(string name, int index)
        {
            Name = name;
            Index = index;
        }

        public string Name { get; }

        public int Index { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
