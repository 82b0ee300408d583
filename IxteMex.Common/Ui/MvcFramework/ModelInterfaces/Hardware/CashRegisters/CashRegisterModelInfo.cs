namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters
{
    /// <summary>
    /// A cash register model the driver offers: its name, the index the driver settings store,
    /// and whether it can send cheques to the fiscal data operator (OFD).
    /// </summary>
    public sealed class CashRegisterModelInfo
    {
        public CashRegisterModelInfo(string name, int index, bool ofdSupported)
        {
            Name = name;
            Index = index;
            OfdSupported = ofdSupported;
        }

        public string Name { get; }

        public int Index { get; }

        public bool OfdSupported { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
