using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class MeasuringUnitInfo
    {
        public MeasuringUnitInfo(string fullName, string name, string code)
        {
            FullName = fullName;
            Name = name;
            Code = code;
        }

        public string FullName { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
