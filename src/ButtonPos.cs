/// <summary>
/// Names the four face-button positions: top, left, bottom and right.
/// </summary>
public enum ButtonPos
{
    TopButton,
    LeftButton,
    BottomButton,
    RightButton
}
