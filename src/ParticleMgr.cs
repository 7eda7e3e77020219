using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays named one-shot effects at a position. Each name keeps a pool of ParticleElt, loaded from
/// the "Particle/" prefabs; a name without a prefab still gets a plain effect object of that name.
/// The manager creates itself on first use.
/// </summary>
public class ParticleMgr : MonoBehaviour
{
    static ParticleMgr single;

    Dictionary<string, List<ParticleElt>> dictPool = new Dictionary<string, List<ParticleElt>>();

    public static void Play(string strName, Vector3 vPos)
    {
        Play(strName, vPos, Vector3.one);
    }

    public static void Play(string strName, Vector3 vPos, Vector3 vScale)
    {
        if (single == null)
        {
            single = new GameObject("ParticleMgr").AddComponent<ParticleMgr>();
        }
        ParticleElt elt = single.GetElt(strName);
        elt.transform.localScale = vScale;
        elt.Play(vPos);
    }

    ParticleElt GetElt(string strName)
    {
        if (!dictPool.ContainsKey(strName))
        {
            dictPool.Add(strName, new List<ParticleElt>());
        }
        List<ParticleElt> list = dictPool[strName];
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf)
            {
                return list[i];
            }
        }

        GameObject goPrefab = Resources.Load<GameObject>("Particle/" + strName);
        GameObject go = goPrefab != null ? Instantiate(goPrefab) : new GameObject(strName);
        go.name = strName;
        go.transform.SetParent(transform, false);
        ParticleElt elt = go.GetComponent<ParticleElt>();
        if (elt == null)
        {
            elt = go.AddComponent<ParticleElt>();
        }
        go.SetActive(false);
        list.Add(elt);
        return elt;
    }
}
