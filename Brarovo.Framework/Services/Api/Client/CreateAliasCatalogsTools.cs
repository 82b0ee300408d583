namespace Brarovo.Framework.Services.Api.Client
{
    /// <summary>
    /// The alias of the catalogs tools on the server, for <see cref="ServiceMethodCallAttribute.CreateAlias"/>.
    /// </summary>
    public static class CreateAliasCatalogsTools
    {
        public const string Instance = "CatalogsTools";
    }
}
