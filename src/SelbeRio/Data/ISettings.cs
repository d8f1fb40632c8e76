namespace SelbeRio.Data
{
    /// <summary>
    /// Marks a settings store (SaveDataManager).
    /// </summary>
    public interface ISettings
    {
    }
}
