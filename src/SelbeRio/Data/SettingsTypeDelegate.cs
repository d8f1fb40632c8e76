/*
 * The signature of a handler that takes one setting's SettingsType.
 */
namespace SelbeRio.Data
{
    public delegate void SettingsTypeDelegate(SettingsType type);
}
