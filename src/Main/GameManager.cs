namespace Main
{
    /// <summary>
    /// Only what the alias GAMEDATA = Main.GameManager.SYSTEM_DATA (declared, never used, in some
    /// game scripts) points at.
    /// </summary>
    public static class GameManager
    {
        public class SYSTEM_DATA
        {
        }
    }
}
