/*
 * Fans one call out to every crystal in the scene: each public method forwards the same call, or
 * Hide and Show for HideAll and ShowAll, to each CrystalHelper in crystalHelpers, in list order.
 * The list is either set by hand in the Inspector or, if left empty, gathered and sorted once in
 * Start. Unless it was preset, the broadcast methods reach no crystal before Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class CrystalHandler : Manager<CrystalHandler>
{
    /// <summary>
    /// A list set in the Inspector is kept as it is, without sorting, because Start fills and sorts
    /// only an empty list.
    /// </summary>
    public List<CrystalHelper> crystalHelpers = new List<CrystalHelper>();
    
    void Start()
    {
        if(crystalHelpers.Count == 0)
        {
            // FindObjectsOfType without the includeInactive flag skips inactive objects, so
            // crystals that are disabled when Start runs are never added.
            crystalHelpers.AddRange(FindObjectsOfType<CrystalHelper>());
            // Sorted by GameObject name one character at a time, so "Crystal10" lands before
            // "Crystal2". The broadcasts below then reach the crystals in that order.
            crystalHelpers.Sort((x,y)=>x.gameObject.name.CompareTo(y.gameObject.name));
        }
    }

    void Update()
    {

    }

    public void NotActivated()
    {
        foreach(CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.NotActivated();
        }
    }

    public void Activate()
    {
        foreach(CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Activate();
        }
    }

    public void Selecting()
    {
        foreach(CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Selecting();
        }
    }

    public void NotSelected()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.NotSelected();
        }
    }

    public void Selected()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Selected();
        }
    }

    public void Buying()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Buying();
        }
    }

    public void Bought()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Bought();
        }
    }

    public void Explode()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Explode();
        }
    }

    public void PlayerTrigger()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.PlayerTrigger();
        }
    }

    public void HideAll()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Hide();
        }
    }

    public void ShowAll()
    {
        foreach (CrystalHelper crystalHelper in crystalHelpers)
        {
            crystalHelper.Show();
        }
    }
}
