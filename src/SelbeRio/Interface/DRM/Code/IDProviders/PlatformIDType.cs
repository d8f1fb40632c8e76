namespace SelbeRio.Interface.DRM.Code.IDProviders
{
    /// <summary>
    /// The kind of ID an ID provider gives.
    /// </summary>
    public enum PlatformIDType
    {
        Edu_ID,
        Hardware_ID,
        Instalation_ID
    }
}
