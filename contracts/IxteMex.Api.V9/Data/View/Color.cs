namespace IxteMex.Api.Data.View
{
    public class Color
    {
        public Color(Color toApiColor)
        {
            ToApiColor = toApiColor;
        }

        public Color(int value0, int value1, int value2, int value3)
        {
            Value0 = value0;
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
        }

        public Color ToApiColor { get; set; }

        public int Value0 { get; set; }

        public int Value1 { get; set; }

        public int Value2 { get; set; }

        public int Value3 { get; set; }
    }
}
