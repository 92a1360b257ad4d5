/*
 * Manages the goods of a single shelf. Awake caches the renderer and collects the placeholder
 * children. LocateGoods then spawns one good per placeholder and registers it both with this shelf
 * and with PlaygroundController's allGoodsList. RelocateGoods turns a share of the goods into a
 * given item, and the Active methods switch goods and their colliders on or off by renderer
 * visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShelveController : MonoBehaviour {
    public List<Sprite> goodsSpritesList;
    public List<Sprite> goodsHeapsSpritesList;
    public List<GoodController> goodsOnShelve;
    public GameObject placeholderGroup;
    public ShelveTypes type;

    [HideInInspector]
    public SpriteRenderer spriteRenderer;

    private List<GameObject> goodsPlaceHoldersList = new List<GameObject>();
    private bool isVisible;

    void Awake() {
        isVisible = true;

        spriteRenderer = GetComponent<SpriteRenderer>();

        foreach (Transform item in placeholderGroup.transform) {
            goodsPlaceHoldersList.Add(item.gameObject);
        }
    }

    // Generate goods on existing placeholders
    public void LocateGoods() {
        foreach (GameObject item in goodsPlaceHoldersList) {
            GameObject goodInstance = Instantiate(PlaygroundController.Instance.goodPrefab, transform.position, Quaternion.identity);
            GoodController good = goodInstance.GetComponent<GoodController>();
            // Add spawned good to list of all existing goods on shelve
            goodsOnShelve.Add(good);
            // Set placeholder as parent good and default position
            good.transform.parent = item.transform;
            good.parentShelve = this;
            good.Init();

            if (good.isHeap) { good.isShelvePiece = true; }
            // Each good sits at local offset (0, 0, -1) under its placeholder and is named after
            // the sprite Init leaves it with; other code matches goods by that name.
            good.transform.localPosition = Vector3.back;
            good.name = good.spriteRenderer.sprite.name;
            good.AdjustColliderSize();
            PlaygroundController.Instance.allGoodsList.Add(good);
        }
    }

    public void RelocateGoods(GoodController item, float itemRate) {
        // delta truncates count times rate, so 10 goods at 0.35 give 3: the first 3 goods take the
        // item's sprite and name, and goods that already carry that name are skipped.
        int delta = (int)(goodsOnShelve.Count * itemRate);
        string name = item.spriteRenderer.sprite.name;

        // To adjust count of replaced elements
        for (int i = 0; i < delta; i++) {
            GoodController itemS = goodsOnShelve[i];

            if (itemS.gameObject.name != name) {
                itemS.gameObject.name = name;
                itemS.name = name;
                itemS.Reinit(item.spriteRenderer.sprite);
            }
        }
    }

    // Return item to parent shelve
    public void ReturnProduct(GoodController item) {
        // Only adds the good back to this list; its parent and position are left unchanged.
        goodsOnShelve.Add(item);
    }

    // Delete item from parent shelve
    public void DeleteProduct(GoodController item) {
        goodsOnShelve.Remove(item);
    }

    public void ActiveGoods(bool isActive) {
        for (int i = 0; i < goodsOnShelve.Count; i++) {
            goodsOnShelve[i].gameObject.SetActive(isActive);
        }
    }

    public void ActiveGoodsBc2d(bool isActive) {
        // While the shelf is not visible, no collider changes.
        if (spriteRenderer.isVisible == true) {
            for (int i = 0; i < goodsOnShelve.Count; i++) {
                if (goodsOnShelve[i] != null) {
                    goodsOnShelve[i].Bc2d.enabled = isActive;
                }
            }
        }
    }

    public void ActiveProduct() {
        if (spriteRenderer.isVisible) {
            // The first good's active state stands for the whole list, so the list must not be
            // empty; goods are toggled only when that state disagrees with the shelf's visibility.
            if (!goodsOnShelve[0].gameObject.activeSelf) {
                for (int i = 0; i < goodsOnShelve.Count; i++) {
                    if (goodsOnShelve[i] != null) {
                        goodsOnShelve[i].gameObject.SetActive(true);
                    }
                }
            }
        } else {
            if (goodsOnShelve[0].gameObject.activeSelf) {
                for (int i = 0; i < goodsOnShelve.Count; i++) {
                    if (goodsOnShelve[i] != null) {
                        goodsOnShelve[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
