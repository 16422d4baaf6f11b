/*
 * Holds wizard materials for player numbers 1 to 4: one hat material and a list of robe materials
 * per player. The getters choose the set with a switch on the player number and return null or 0
 * for numbers outside that range. ReturnMatListCount gives the bound for robe indexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobeMaterialManager : Manager<RobeMaterialManager>
{
    [SerializeField, Header("Hat Materials")]
    public Material P1WizardHat;
    [SerializeField]
    public Material P2WizardHat;
    [SerializeField]
    public Material P3WizardHat;
    [SerializeField]
    public Material P4WizardHat;

    [SerializeField]
    public List<Material> P1WizardRobes = new List<Material>();
    [SerializeField]
    public List<Material> P2WizardRobes = new List<Material>();
    [SerializeField]
    public List<Material> P3WizardRobes = new List<Material>();
    
    [SerializeField]
    public List<Material> P4WizardRobes = new List<Material>();

    // Unity Functions
    void Start()
    {

    }
    void Update()
    {
        
    }

    // Robes
    public Material GetPlayerRobeMat(int playerNumber, int desiredMaterial)
    {
        // desiredMaterial indexes the player's robe list directly, so it must run from 0 to count
        // − 1. For player 2 with three robes that is 0, 1 or 2, and 3 throws
        // ArgumentOutOfRangeException.
        switch(playerNumber)
        {
            case 1:
                return P1WizardRobes[desiredMaterial];
            case 2:
                return P2WizardRobes[desiredMaterial];
            case 3:
                return P3WizardRobes[desiredMaterial];
            case 4:
                return P4WizardRobes[desiredMaterial];
        }
        return null;
    }

    // Hats

    public Material GetPlayerHatMat(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                return P1WizardHat;
            case 2:
                return P2WizardHat;
            case 3:
                return P3WizardHat;
            case 4:
                return P4WizardHat;
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for an unknown player, which leaves no valid robe index.
    /// </summary>
    public int ReturnMatListCount(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                return P1WizardRobes.Count;
            case 2:
                return P2WizardRobes.Count;
            case 3:
                return P3WizardRobes.Count;
            case 4:
                return P4WizardRobes.Count;
        }
        return 0;
    }
}
