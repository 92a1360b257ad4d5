/*
 * Sets the sorting layer of the MeshRenderer on this object from the shared name map. Awake
 * replaces any serialized reference with the renderer found on this object, and Start applies
 * _sortingLayer.
 */
using UnityEngine;

public class SortingLayerChangerSpine : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer meshRenderer;
    public SortingLayer _sortingLayer;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        ChanageSortingLayer(_sortingLayer);
    }

    public void ChanageSortingLayer()
    {
        meshRenderer.sortingLayerName = SortingLayerChanger.sortingLayerDic[_sortingLayer];
    }

    public void ChanageSortingLayer(SortingLayer sortingLayer)
    {
        _sortingLayer = sortingLayer;
        ChanageSortingLayer();
    }
}
