/*
 * Sets the Unity sorting layer of every SpriteRenderer under this object from a SortingLayer enum
 * value. The static dictionary turns enum values into layer names and is shared with the particle
 * and Spine variants. Start caches the renderers and applies _sortingLayer. The overload with an
 * argument uses that cache, while the version without one scans the children again on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingLayerChanger : MonoBehaviour
{
    /// <summary>
    /// The names must match the sorting layers defined in the project. An enum value missing from
    /// this map makes the lookup throw KeyNotFoundException.
    /// </summary>
    public static Dictionary<SortingLayer, string> sortingLayerDic = new Dictionary<SortingLayer, string>()
    {
        { SortingLayer.DEFAULT, "Default"},
        { SortingLayer.BACK, "Back"},
        { SortingLayer.PREMIDDLE, "PreMiddle"},
        { SortingLayer.MIDDLE, "Middle"},
        { SortingLayer.UPPERMIDLE, "UpperMiddle"},
        { SortingLayer.FRONT, "Front"},
        { SortingLayer.INTERFACE, "interface"},
        { SortingLayer.MOTHER, "Mother"},
        { SortingLayer.FATHER, "Father"},
        { SortingLayer.HIPPO, "Hippo"},
        { SortingLayer.GEORGE, "George"}
    };

    public SortingLayer _sortingLayer;

    SpriteRenderer[] _sprite;
    // Use this for initialization
    void Start()
    {

        _sprite = GetComponentsInChildren<SpriteRenderer>();
        ChanageSortingLayer(_sortingLayer);
    }

    public void ChanageSortingLayer()
    {
        foreach (var t in transform.GetComponentsInChildren<SpriteRenderer>())
        {
            t.sortingLayerName = sortingLayerDic[_sortingLayer];
        }
    }

    /// <summary>
    /// Call this after adding or removing child sprites, because the overload with an argument only
    /// touches the renderers cached here.
    /// </summary>
    public void ChacheSpriteRenderer()
    {
        _sprite = GetComponentsInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Needs _sprite, which Start or ChacheSpriteRenderer sets. Before that, the foreach fails on a
    /// null array.
    /// </summary>
    public void ChanageSortingLayer(SortingLayer sortingLayer)
    {
        _sortingLayer = sortingLayer;

        foreach (var t in _sprite)
        {
            t.sortingLayerName = sortingLayerDic[sortingLayer];
        }
    }
}
