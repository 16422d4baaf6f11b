using UnityEngine;

/// <summary>
/// A player in the match and the wizard it plays.
/// </summary>
public class Player : MonoBehaviour
{
    public Wizard wizard;
}
