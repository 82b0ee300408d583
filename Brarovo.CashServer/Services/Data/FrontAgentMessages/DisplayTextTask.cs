namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Text for the four corners of a two-line customer display, shown for at most MaxShowTimeMillis.
    /// </summary>
    public class DisplayTextTask : CustomerDisplayTask
    {
        // used for serialization
        private DisplayTextTask()
        {
        }

        public int MaxShowTimeMillis { get; set; }

        public string TopLeft { get; set; }

        public string TopRight { get; set; }

        public string BottomLeft { get; set; }

        public string BottomRight { get; set; }
    }
}
