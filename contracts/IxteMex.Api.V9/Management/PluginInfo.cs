namespace IxteMex.Api.Management
{
    public class PluginInfo
    {
        public PluginInfo(object item1, object item2, object item3, object item4, string item14, string item15, string item16)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
            Item14 = item14;
            Item15 = item15;
            Item16 = item16;
        }

        public object Item1 { get; set; }

        public object Item2 { get; set; }

        public object Item3 { get; set; }

        public object Item4 { get; set; }

        public string Item14 { get; set; }

        public string Item15 { get; set; }

        public string Item16 { get; set; }
    }
}
