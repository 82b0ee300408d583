using System;

namespace IxteMex.Api.V4.Data.Organization.Sections
{
    [Serializable]
    public sealed class RestaurantSectionEllipse
    {

    }
}
