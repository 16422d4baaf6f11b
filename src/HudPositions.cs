using UnityEngine;

/// <summary>
/// Marks where the match HUD sits; IngameMatch keeps a reference to it.
/// </summary>
public class HudPositions : MonoBehaviour
{
}
