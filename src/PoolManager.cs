/*
 * Keeps network-instantiated AbilityResult objects for reuse. StartPool replaces each prefab entry
 * with a spawned copy at spawnPos and hides it one second later. GetAbility then returns an
 * inactive pooled copy matched by name, and the string overload spawns and appends one when none
 * is free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : Manager<PoolManager> {

    [SerializeField][Header("Components")] PhotonView pw;
    [SerializeField][Header("Values")] GameObject spawnPos;
    [SerializeField][Header("Pools")] List<AbilityResult> abilityResultPool = new List<AbilityResult>();

    public List<AbilityResult> AbilityResultPool
    {
        get { return abilityResultPool; }
        set { abilityResultPool = value; }
    }
    /// <summary>
    /// Makes StartPool do its work once only.
    /// </summary>
    bool poolFinishedStarting;

    public void StartPool()
    {
        if (!poolFinishedStarting)
        {
            for (int i = AbilityResultPool.Count - 1; i >= 0; i--)
            {
                if (AbilityResultPool[i])
                {
                    GameObject ability = PhotonNetwork.Instantiate(AbilityResultPool[i].name, spawnPos.transform.position, spawnPos.transform.rotation, 0);

                    if (ability != null)
                    {
                        // The prefab reference in the list is overwritten by the spawned
                        // component, so lookups see the spawned copies.
                        AbilityResultPool[i] = ability.GetComponent<AbilityResult>();
                        StartCoroutine(DisableAfterDelay(ability, 1));
                    }
                }
            }
            poolFinishedStarting = true;
        }
    }

    public AbilityResult GetAbility(AbilityResult abilityToGet)
    {
        AbilityResult ability = null;

        foreach (AbilityResult a in AbilityResultPool)
        {
            if (a != null && !a.gameObject.GetActive() && a.name == abilityToGet.name)
            {
                ability = a;
                break;
            }
        }
        return ability;
    }
    public AbilityResult GetAbility(string nameOfAbilityToGet)
    {
        AbilityResult ability = null;

        for (int i = AbilityResultPool.Count - 1; i >= 0; i--)
        {
            AbilityResult abilityToGet = AbilityResultPool[i];
            if(abilityToGet != null)
            {
                // Contains matches a substring, so a copy named with Unity's "(Clone)" suffix
                // still matches the plain prefab name.
                if (!abilityToGet.gameObject.GetActive() && abilityToGet.name.Contains(nameOfAbilityToGet))
                {
                    ability = abilityToGet;
                    break;
                }
            }
            else
            {
                // Removing during a backward loop only shifts entries that were already visited.
                AbilityResultPool.Remove(abilityToGet);
                Debug.LogWarning("Ability Result is null, fixing");
            }
        }
        if (ability == null)
        {
            // With no free copy, it spawns one by prefab name and adds it to the pool.
            ability = PhotonNetwork.Instantiate(nameOfAbilityToGet, spawnPos.transform.position, spawnPos.transform.rotation, 0).GetComponent<AbilityResult>();
            AbilityResultPool.Add(ability);
        }
        return ability;
    }

    IEnumerator DisableAfterDelay(GameObject go, float delay)
    {
        // The realtime wait ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);
        go.SetActive(false);
    }

}
