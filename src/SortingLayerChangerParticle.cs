/*
 * Does the same as SortingLayerChanger for ParticleSystemRenderers under this object, using its
 * shared name map. The version without an argument scans the children each call, while the
 * overload uses the renderers cached in Start or ChacheSpriteRenderer.
 */
using UnityEngine;

public class SortingLayerChangerParticle : MonoBehaviour
{
    ParticleSystemRenderer[] _psr;
    public SortingLayer _sortingLayer;
    // Use this for initialization
    void Start()
    {
        _psr = GetComponentsInChildren<ParticleSystemRenderer>();
        ChanageSortingLayer(_sortingLayer);
    }

    public void ChanageSortingLayer()
    {
        foreach (var t in transform.GetComponentsInChildren<ParticleSystemRenderer>())
        {
            t.sortingLayerName = SortingLayerChanger.sortingLayerDic[_sortingLayer];
        }
    }

    public void ChacheSpriteRenderer()
    {
        _psr = GetComponentsInChildren<ParticleSystemRenderer>();
    }

    /// <summary>
    /// Stores the new layer before applying it, so a later call without an argument reapplies the
    /// same layer.
    /// </summary>
    public void ChanageSortingLayer(SortingLayer sortingLayer)
    {
        _sortingLayer = sortingLayer;

        foreach (var t in _psr)
        {
            t.sortingLayerName = SortingLayerChanger.sortingLayerDic[sortingLayer];
        }
    }
}
