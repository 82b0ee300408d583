using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class Color
    {
        public Color(int value1, int value2, int value3, int value4)
        {
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
            Value4 = value4;
        }
        public int Value1 { get; }
        public int Value2 { get; }
        public int Value3 { get; }
        public int Value4 { get; }
    }
}
