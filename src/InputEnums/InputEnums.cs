/*
 * InputAction names the directional, menu, spell, load and readiness actions used as input, and
 * ButtonState gives the phase of a press.
 */
namespace InputEnums
{
    public enum InputAction
    {
        //Controls
        Up,
        Down,
        Left,
        Right,

        NorthEast,
        NorthWest,
        SouthEast,
        SouthWest,

        Select,
        Return,

        Spell1,
        Spell2,
        Spell3,
        Spell4,
        Rotate,
        Movement,
        Ready,
        Load1,
        Load2,
        Load3,
        Load4,

        RotateMovement,
        Nothing,

        //for keyboard
        IngameMenu,
        MouseClick

    }

    /// <summary>
    /// Down, Hold and Released mark the stages of one button press.
    /// </summary>
    public enum ButtonState
    {
        Down,
        Hold,
        Released
    }
}
