/*
 * Defines a game mode asset that designers create from the Unity Create menu and fill in through
 * the Inspector. Each asset pairs a GameMode enum value with a description and five integer dust
 * amounts: starting dust, the round winner's bonus, per-round dust for everyone, and rewards for
 * wizard and voidling kills. Every value is a serialized private field behind a plain get/set
 * property with no validation, so zero or negative numbers pass through unchanged. A setter
 * changes the asset instance itself, so every object that references that asset sees the new
 * value.
 */
using UnityEngine;

/// <summary>
/// The Create menu shows this under CustomSystems/GameMode, and new assets are named GameMode by
/// default.
/// </summary>
[CreateAssetMenu(fileName = "GameMode", menuName = "CustomSystems/GameMode", order = 0)]
public class GameModeSettings : ScriptableObject
{
    [SerializeField]
    [Tooltip("The Enum representing this gamemode")]
    private GameMode gameMode;
    [SerializeField]
    [TextArea]
    [Tooltip("A short description of the gamemode")]
    private string description;

    /// <summary>
    /// Header draws a "Dust Settings" label in the Inspector above the five dust fields that
    /// follow.
    /// </summary>
    [Header("Dust Settings")]
    [Tooltip("The amount of extra dust each player starts with")]
    [SerializeField]
    private int startingDust;
    [Tooltip("The amount of extra dust the winner of each round gets")]
    [SerializeField]
    private int winningDust;
    [Tooltip("The amount of dust everyon gets each round")]
    [SerializeField]
    private int roundDust;
    [Tooltip("The amount of dust one gets for killing another wizard")]
    [SerializeField]
    private int dustPerWizardKill;
    [Tooltip("The amount of extra dust one gets for killing a voidling")]
    [SerializeField]
    private int dustPerVoidlingKill;

    /// <summary>
    /// Lets code replace the enum at runtime; the change is visible to every holder of this asset.
    /// </summary>
    public GameMode GameMode
    {
        get
        {
            return gameMode;
        }

        set
        {
            gameMode = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }

        set
        {
            description = value;
        }
    }

    public int StartingDust
    {
        get
        {
            return startingDust;
        }

        set
        {
            startingDust = value;
        }
    }

    public int WinningDust
    {
        get
        {
            return winningDust;
        }

        set
        {
            winningDust = value;
        }
    }

    public int RoundDust
    {
        get
        {
            return roundDust;
        }

        set
        {
            roundDust = value;
        }
    }

    public int DustPerWizardKill
    {
        get
        {
            return dustPerWizardKill;
        }

        set
        {
            dustPerWizardKill = value;
        }
    }

    public int DustPerVoidlingKill
    {
        get
        {
            return dustPerVoidlingKill;
        }

        set
        {
            dustPerVoidlingKill = value;
        }
    }
}
