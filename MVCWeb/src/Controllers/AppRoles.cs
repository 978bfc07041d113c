namespace MVCWeb.Controllers
{
    /// <summary>
    /// Role names used in Authorize attributes.
    /// </summary>
    public static class AppRoles
    {
        public const string Administrators = "Administrators";
        public const string PropertyManagers = "PropertyManagers";
    }
}
