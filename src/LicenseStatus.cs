namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    /// <summary>
    /// The states the licence check reports
    /// </summary>
    public enum LicenseStatus
    {
        Valid,
        NoSerialNumber,
        Invalid
    }
}
