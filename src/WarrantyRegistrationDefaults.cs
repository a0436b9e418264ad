namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    public static class WarrantyRegistrationDefaults
    {
        /// <summary>
        /// Gets the name of the warranty request table
        /// </summary>
        public static string TableName => "MelveVo_WarrantyRequest";
    }
}
