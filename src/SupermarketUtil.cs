/*
 * Builds the shelf row and the shopping task for a supermarket level. LocateShelvesRandomly places
 * every prefab twice in random order, moving a shared X cursor to the right and gameBounds along
 * with it. CreateList takes one good from every third shelf starting at index 1, copies it into a
 * task placeholder and can make that shelf carry more of it. AddExtraShelves later extends the row
 * with clones placed from the same cursor. CreateList needs shelves whose goods already exist, and
 * AddExtraShelves reads the task list that CreateList fills.
 */
using Supermarket;
using System.Collections.Generic;
using UnityEngine;

public class SupermarketUtil {
    public void CreateList(Transform taskPlaceholderGroup, List<Transform> taskGoodsPlaceholdersList, List<GoodController> allGoodsList, List<ShelveController> shelves, List<GoodController> taskGoodsList, GameObject goodPrefab, float itemRate) {
        foreach (Transform item in taskPlaceholderGroup) {
            taskGoodsPlaceholdersList.Add(item);
        }

        bool isDuplicate = true;
        ShelveController taskShelve;
        int randomGood = 0;
        int shelveIndex = 1;
        int j = 0;

        // Shelves 1, 4, 7 and so on each give one task good, so 8 shelves give 3 goods and
        // taskGoodsPlaceholdersList needs that many entries.
        while (shelveIndex < shelves.Count) {
            taskShelve = shelves[shelveIndex];

            // Rerolls until the picked good's name matches nothing already in taskGoodsList,
            // including goods added earlier in this same call.
            do {
                isDuplicate = false;
                randomGood = Random.Range(0, taskShelve.goodsOnShelve.Count);
                if (taskGoodsList.Count != 0) {
                    foreach (GoodController item in taskGoodsList) {
                        if (taskShelve.goodsOnShelve[randomGood].name == item.name) {
                            isDuplicate = true;
                        }
                    }
                }
            } while (isDuplicate);

            GameObject goodInstance = Object.Instantiate(goodPrefab);
            GoodController good = goodInstance.GetComponent<GoodController>();

            good.transform.parent = taskGoodsPlaceholdersList[j];
            good.transform.localPosition = Vector3.zero;
            good.name = taskShelve.goodsOnShelve[randomGood].name;

            // For a heap good, the task shows the sprite from goodsSpritesList with the same name;
            // otherwise it copies the shelf good's current sprite.
            if (taskShelve.goodsOnShelve[randomGood].isHeap) {
                foreach (Sprite item in taskShelve.goodsSpritesList) {
                    if (good.name == item.name) {
                        good.spriteRenderer.sprite = item;
                    }
                }
            } else {
                good.spriteRenderer.sprite = taskShelve.goodsOnShelve[randomGood].spriteRenderer.sprite;
            }
            taskGoodsList.Add(good);

            if (itemRate > 0) {
                taskShelve.RelocateGoods(good, itemRate);
            }

            shelveIndex += 3;
            j++;
        }
        
        // Task goods are for display only: their colliders are off, they are drawn on the
        // "interface" sorting layer, and they are scaled to 1.4.
        foreach (GoodController item in taskGoodsList) {
            item.Bc2d.enabled = false;
            item.spriteRenderer.sortingLayerName = "interface";
            item.transform.localScale = new Vector3(1.4f, 1.4f, 0);
        }
    }

    public void AddExtraShelves(List<ShelveController> shelves, ref float lastShelvePosition, Transform shelvesGroup, List<GoodController> taskGoodsList, List<GoodController> allGoodsList, George george) {
        int k = 1;
        GameObject shelveInstance;
        // Spawn new shelves for endless
        for (int i = 0; i < 6; i++) {
            if (i == 5) {
                shelveInstance = Object.Instantiate(shelves[0].gameObject, new Vector3(lastShelvePosition, shelves[0].transform.position.y, shelves[0].transform.position.z), shelves[0].transform.rotation);
            } else {
                shelveInstance = Object.Instantiate(shelves[k].gameObject, new Vector3(lastShelvePosition, shelves[0].transform.position.y, shelves[0].transform.position.z), shelves[0].transform.rotation);
            }

            ShelveController shelve = shelveInstance.GetComponent<ShelveController>();

            shelves.Add(shelve);
            shelveInstance.transform.parent = shelvesGroup;

            foreach (GoodController item in shelve.goodsOnShelve) {
                // While George is not a bad boy, goods whose names are in the task list join
                // georgeTaskList, once per name.
                if (!george.IsBadBoy) {
                    if (CheckTheContents(item.name, taskGoodsList) && !CheckTheContents(item.name, george.georgeTaskList)) {
                        george.georgeTaskList.Add(item);
                    }
                }
                allGoodsList.Add(item);
                // Assumes the hierarchy good, placeholder, placeholder group, shelf, so the third
                // ancestor holds the ShelveController.
                item.parentShelve = item.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<ShelveController>();
                item.Init();
            }

            shelveInstance.transform.localScale = shelves[0].transform.localScale;
            // Each step is the sprite width minus 1.6, so neighbouring shelves overlap by 1.6
            // units.
            lastShelvePosition += (shelve.spriteRenderer.sprite.bounds.size.x - 1.6f);

            k += 3;
        }
        // A seventh clone of shelves[0] closes the row; it does not advance lastShelvePosition and
        // adds nothing to georgeTaskList.
        shelveInstance = Object.Instantiate(shelves[0].gameObject, new Vector3(lastShelvePosition, shelves[0].transform.position.y, shelves[0].transform.position.z), shelves[0].transform.rotation);
        ShelveController lastShelve = shelveInstance.GetComponent<ShelveController>();

        shelves.Add(lastShelve);
        shelveInstance.transform.parent = shelvesGroup;
        foreach (GoodController item in lastShelve.goodsOnShelve) {
            allGoodsList.Add(item);
            item.parentShelve = item.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<ShelveController>();
            item.Init();
        }
        shelveInstance.transform.localScale = shelves[0].transform.localScale;
    }
    /// <summary>
    /// Linear search by name; returns false for an empty list.
    /// </summary>
    public bool CheckTheContents(string name, List<GoodController> listGoods) {
        foreach (GoodController item in listGoods) {
            if (item.name == name) {
                return true;
            }
        }
        return false;
    }
    public void LocateShelvesRandomly(GameObject[] shelvesPrefabs, List<ShelveController> shelves, Transform shelvesGroup, ref float lastShelvePosition, ref Transform gameBounds) {
        lastShelvePosition = OBTAVEL.GetScreen.left;
        int[] placedCounts = new int[shelvesPrefabs.Length];
        for (int i = 0; i < (shelvesPrefabs.Length * 2); i++) {
            int spawn = 0;
            // Rerolls until it draws a prefab placed fewer than twice, so 3 prefabs yield 6
            // shelves with each prefab used exactly twice.
            do {
                spawn = Random.Range(0, placedCounts.Length);
            } while (placedCounts[spawn] >= 2);
            placedCounts[spawn]++;
            GameObject shelveInstance = Object.Instantiate(shelvesPrefabs[spawn]);
            ShelveController shelve = shelveInstance.GetComponent<ShelveController>();

            shelves.Add(shelve);
            shelveInstance.transform.position = new Vector3(lastShelvePosition, 0.75f, 0);
            shelveInstance.transform.parent = shelvesGroup;
            // After each shelf the cursor moves right by that shelf's width minus 1.65, and
            // gameBounds is set 1 unit left of the new cursor.
            lastShelvePosition += (shelve.spriteRenderer.sprite.bounds.size.x - 1.65f);
            gameBounds.position = new Vector3(lastShelvePosition - 1, 0, 0);
        }
    }

    public void GenerateShelvesGoods(List<ShelveController> shelves) {
        Dictionary<ShelveTypes, List<string>> listGoods = new Dictionary<ShelveTypes, List<string>>();
        List<string> takenNames = new List<string>();
        int randomGood = 0;
        for (int i = 1; i < shelves.Count; i += 3) {
            ShelveController shelve = shelves[i];
            // Every third shelf from index 1 draws a sprite name not drawn before, and the names
            // are grouped by shelf type.
            randomGood = Random.Range(0, shelve.goodsSpritesList.Count);
            while (takenNames.Contains(shelve.goodsSpritesList[randomGood].name)) {
                randomGood = Random.Range(0, shelve.goodsSpritesList.Count);
            }
            takenNames.Add(shelve.goodsSpritesList[randomGood].name);

            if (listGoods.ContainsKey(shelve.type)) {
                listGoods[shelve.type].Add(shelve.goodsSpritesList[randomGood].name);
            } else {
                listGoods.Add(shelve.type, new List<string> { shelve.goodsSpritesList[randomGood].name });
            }
        }
    }
}
