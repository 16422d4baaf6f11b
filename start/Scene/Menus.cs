using UnityEngine;

public static partial class GameScene
{
    private static void BuildMenus()
    {
    }
}
