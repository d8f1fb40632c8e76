namespace SelbeRio.Events
{
    /// <summary>
    /// What the mouse did on an object. MOUSE_CLICK is CLICK and MouseDown is MOUSE_DOWN, under the
    /// names some games use.
    /// </summary>
    public enum MouseEventType
    {
        CLICK,
        MOUSE_CLICK = CLICK,
        MOUSE_DOWN,
        MouseDown = MOUSE_DOWN,
        DOUBLE_CLICK
    }
}
