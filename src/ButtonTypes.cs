/// <summary>
/// Button kinds, with NotDefined as the zero default, then Previous and Next.
/// </summary>
public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}
