/*
 * Each time this object is enabled, it activates every non-null object in objectsToEnable. Null
 * entries are skipped, and nothing here disables the objects again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMenuParent : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> objectsToEnable = new List<GameObject>();

    private void OnEnable()
    {
        foreach (GameObject o in objectsToEnable)
        {
            if (o != null)
            {
                o.SetActive(true);
            }

        }
    }

}
