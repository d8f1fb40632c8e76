namespace SelbeRio.Visual.FadeScreen
{
    /// <summary>
    /// The fade screen's state: INVISIBLE, or VISIBLE (fully covering), which some games call
    /// OPAQUE.
    /// </summary>
    public enum FadeState
    {
        INVISIBLE,
        VISIBLE,
        OPAQUE = VISIBLE
    }
}
