/// <summary>
/// Two enums: button identifiers for Switch, PC keys and Xbox (four each), and two 3D shop parts.
/// </summary>
public enum PlatformButtons
{
    Switch_Top,
    Switch_Left,
    Switch_Bottom,
    Switch_Right,
    PC_W,
    PC_A,
    PC_S,
    PC_D,
    Xbox_A,
    Xbox_X,
    Xbox_Y,
    Xbox_B
}

public enum ShopPart3D
{
    Shop,
    Hand
}
