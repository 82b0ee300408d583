namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The kind of value the extended numeric input dialog takes: the tab it opens on, and the
    /// kind of result it returns.
    /// </summary>
    public enum InputTypes
    {
        /// <summary>A string of digits.</summary>
        String,

        Barcode,

        Phone,

        Decimal,

        /// <summary>A number, as a plug-in asks for one.</summary>
        Number,

        /// <summary>A sum of money, as a plug-in asks for one.</summary>
        Cost
    }
}
