/*
 * A tappable shop item that belongs to a shelf and can fly into the trolley. Init picks its sprite
 * and marks it a heap (fruit, vegetable and bottle shelves) or a single piece. A tap runs
 * TouchAction, which either frees its slot while the trolley view is open or sends a good into the
 * trolley. A heap stays on the shelf and spawns a single-item copy that flies instead, while a
 * single piece leaves its shelf through DeleteProduct and flies itself. Both paths match names
 * against the task list to count task progress, and a good that lands in the "EXTRA" slot is sent
 * back by moveBackOnShelve.
 */
using DG.Tweening;
using OBTAVEL;
using System.Collections.Generic;
using UnityEngine;

public class GoodController : InputBase
{
    /// <summary>
    /// Scale that a task dash grows to when its good is picked.
    /// </summary>
    Vector3 dashScale = new Vector3(0.65f, 0.65f, 0f);
    public SpriteRenderer spriteRenderer { get; private set; }
    public BoxCollider2D Bc2d { get; private set; }
    /// <summary>
    /// Set by Init; it decides whether a tap clones the item or moves this object itself.
    /// </summary>
    public bool isHeap { get; private set; }
    /// <summary>
    /// Parent at the time of Init; moveBackOnShelve re-parents the item here and tweens it to local
    /// zero.
    /// </summary>
    public Transform originPlaceHolder { get; private set; }
    public bool isShelvePiece; 
    public ShelveController parentShelve { get; set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Bc2d = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Call after parentShelve is set and while the object sits in its slot, because the current
    /// parent is stored as the origin. A sprite already assigned is kept, and only an empty
    /// renderer gets a random one from the shelf's list. With no parentShelve, only the origin is
    /// stored and isHeap stays false.
    /// </summary>
    public void Init()
    {
        originPlaceHolder = transform.parent;
        if (parentShelve != null)
        {
            switch (parentShelve.type)
            {
                case ShelveTypes.Fruits:
                case ShelveTypes.Vegetables:
                    isHeap = true;
                    if (spriteRenderer.sprite == null)
                    {
                        spriteRenderer.sprite = parentShelve.goodsHeapsSpritesList[Random.Range(0, parentShelve.goodsHeapsSpritesList.Count)];
                    }
                    // Fruit heaps draw at order -1, behind vegetable heaps at 0.
                    spriteRenderer.sortingOrder = parentShelve.type == ShelveTypes.Fruits ? -1 : 0;
                    break;
                case ShelveTypes.Bottles:
                    isHeap = true;
                    if (spriteRenderer.sprite == null)
                    {
                        spriteRenderer.sprite = parentShelve.goodsHeapsSpritesList[Random.Range(0, parentShelve.goodsHeapsSpritesList.Count)];
                    }
                    break;
                case ShelveTypes.Garden:
                case ShelveTypes.Toys:
                case ShelveTypes.Shoes:
                case ShelveTypes.Other:
                    isHeap = false;
                    if (spriteRenderer.sprite == null)
                    {
                        spriteRenderer.sprite = parentShelve.goodsSpritesList[Random.Range(0, parentShelve.goodsSpritesList.Count)];
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// A heap ignores item and takes the heap sprite whose name equals this object's name; a single
    /// piece takes the given sprite.
    /// </summary>
    public void Reinit(Sprite item)
    {
        if (isHeap)
        {
            spriteRenderer.sprite = parentShelve.goodsHeapsSpritesList[FindElement(parentShelve.goodsHeapsSpritesList)];
        }
        else
        {
            spriteRenderer.sprite = item;
        }
    }
    /// <summary>
    /// Linear search that compares each sprite's name with this GameObject's name; it returns 0
    /// both for a match in the first entry and when nothing matches.
    /// </summary>
    public int FindElement(List<Sprite> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].name == name)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// freeze and defrost pause and resume all DOTween tweens on this transform; killTweens removes
    /// them.
    /// </summary>
    public void freeze()
    {
        transform.DOPause();
    }

    public void defrost()
    {
        transform.DOPlay();
    }

    public void killTweens()
    {
        transform.DOKill();
    }

    public void desrtoy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Fits the box collider to the current sprite's bounds and centres it, so call it after the
    /// sprite changes.
    /// </summary>
    public void AdjustColliderSize()
    {
        Vector2 size = spriteRenderer.sprite.bounds.size;
        Bc2d.size = size;
        Bc2d.offset = Vector2.zero;
    }

    /// <summary>
    /// Moves obj back to its origin slot over 0.5 s and drops it from animatedObjects when it
    /// arrives. A heap copy (tag "heap") is then destroyed. A single piece gets sorting order 2 on
    /// "Default" and its collider back, and it is returned to this item's shelf through
    /// ReturnProduct at once, before the tween ends.
    /// </summary>
    public void moveBackOnShelve(GoodController obj)
    {
        if (obj != null)
        {
            obj.transform.parent = obj.originPlaceHolder.transform;

            // A DORotate error is caught and logged, so the move back still starts.
            try
            {
                obj.transform.DORotate(Vector3.zero, 0.5f);
            }
            catch
            {
                print("DoTween error!!!!");
            }
            if (obj.CompareTag("heap"))
            {
                obj.transform.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    for (int i = 0; i < PlaygroundController.Instance.animatedObjects.Count; i++)
                    {
                        if (PlaygroundController.Instance.animatedObjects[i].Equals(obj))
                        {
                            PlaygroundController.Instance.animatedObjects.RemoveAt(i);
                            break;
                        }
                    }
                    Destroy(obj.gameObject);
                });
            }
            else
            {
                obj.transform.DOLocalMove(Vector3.zero, 0.5f).OnComplete(() =>
                {
                    for (int i = 0; i < PlaygroundController.Instance.animatedObjects.Count; i++)
                    {
                        if (PlaygroundController.Instance.animatedObjects[i].Equals(obj))
                        {
                            PlaygroundController.Instance.animatedObjects.RemoveAt(i);
                            break;
                        }
                    }
                    obj.spriteRenderer.sortingOrder = 2;
                    obj.spriteRenderer.sortingLayerName = "Default";
                    obj.Bc2d.enabled = true;
                });
                parentShelve.ReturnProduct(obj);
            }
        }
    }

    /// <summary>
    /// Takes a free trolley slot and flies obj into it. The good rises to 1 unit above this item's
    /// y in 0.5 s while moving across for 1 s, then drops with an InBack ease. Only a slot not
    /// named "EXTRA" registers the good for owner through AddToTrolley. A good that lands in
    /// "EXTRA" is sent back to its shelf after the trolley's bump. obj stays in animatedObjects for
    /// the flight.
    /// </summary>
    public void MoveToFreePlacHolder(GoodController obj, Characters owner)
    {
        obj.Bc2d.enabled = false;
        Transform place = TrolleyController.Instance.GetFreePlaceHolder(obj).transform;
        obj.transform.parent = place.transform;
        if(place.name != "EXTRA")
        {
            TrolleyController.Instance.AddToTrolley(obj, owner);
        }

        PlaygroundController.Instance.animatedObjects.Add(obj);
        obj.transform.DORotate(new Vector3(0, 0, Random.Range(-180, 180)), 1f);
        // Snaps z to the slot's depth at once, so only x and y are tweened.
        obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, place.transform.position.z);
        obj.transform.DOMoveX(place.position.x, 1f);
        obj.transform.DOMoveY(transform.position.y + 1f, 0.5f).OnComplete(() =>
        {
            obj.transform.DOMoveY(place.position.y, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                // A 0.04 s dip of the trolley and back marks the impact, and the hit sound plays
                // between the two moves.
                TrolleyController.Instance.transform.DOLocalMoveY(-0.1f, 0.04f).OnComplete(() =>
                {
                    AudioController.PlaySound("GoodHitsTheTrolley", StreamGroup.FX);
                    TrolleyController.Instance.transform.DOLocalMoveY(0f, 0.04f).OnComplete(() => /// возвращаем ии на место
                    {
                        if (obj.transform.parent.gameObject.name == "EXTRA") /// если товар в экстра элементе
                        {
                            moveBackOnShelve(obj); /// возвращаем его на приложку
                        }
                    });
                });
            });
        });
        // Set right after the tweens start, so the good draws on "Middle" at order 50 for the
        // whole flight.
        obj.spriteRenderer.sortingOrder = 50;
        obj.spriteRenderer.sortingLayerName = "Middle";
    }

    /// <summary>
    /// owner is passed on to AddToTrolley. With the trolley view open, a tap only frees this good's
    /// slot. Otherwise, taking the first good into an empty trolley enables the trolley collider
    /// after 0.4 s of scaled time.
    /// </summary>
    public void TouchAction(Characters owner)
    {
        // When the trolley is full and its view is closed, the "full" badge pops to scale 1.5 and
        // shrinks to 0 after 0.3 s; the code below still runs.
        if (!TrolleyController.Instance.IsHasRoom() && !TrolleyController.Instance.IsUiOpened)
        {
            PlaygroundController.Instance.fullGui.gameObject.SetActive(true);
            PlaygroundController.Instance.fullGui.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                PlaygroundController.Instance.fullGui.DOScale(new Vector3(0f, 0f, 1f), 0.2f).SetDelay(0.3f);
            });
        }
        if(TrolleyController.Instance.IsUiOpened)
        {   
            TrolleyController.Instance.FreePlaceHolder(this);
            AudioController.PlaySound("Throw_1", StreamGroup.FX);
        }
        else
        {
            if (TrolleyController.Instance.goodsInTrolley.Count == 0)
            {
                DOVirtual.DelayedCall(0.4f, () =>
                {
                    TrolleyController.Instance.Bc2d.enabled = true;
                }, false);
            }
            // The heap stays put. A goodPrefab copy is parented to it and Init'd, so the heap
            // becomes the copy's origin, and moveBackOnShelve later flies the copy into the heap
            // and destroys it. The copy takes the goodsSpritesList sprite whose name equals the
            // heap sprite's name. If no name matches, nothing flies.
            if (isHeap) /// товар - куча
            {
                GameObject newObj = Instantiate(PlaygroundController.Instance.goodPrefab, this.transform.position, this.transform.rotation);
                GoodController newController = newObj.GetComponent<GoodController>();
                newObj.transform.parent = this.gameObject.transform;
                newController.Init();
                /// сравниваем наш товар список товаров "двойников", и определяем его имя
                foreach (Sprite sprite in parentShelve.goodsSpritesList)
                {
                    if (spriteRenderer.sprite.name == sprite.name)
                    {
                        newController.spriteRenderer.sprite = sprite;
                        newController.AdjustColliderSize();
                        newObj.name = newController.spriteRenderer.sprite.name; /// меняем имя обьекта на двойнике на новое
                        ///ПРОВЕРКА НА ЗАДАНИЕ
                        newObj.tag = "heap";
                        // At the first task entry with the same name, if the trolley still has
                        // room, the dash grows to dashScale. The task count goes up once for each
                        // task entry of that name, and only when no trolley good already carries
                        // the name, so a second item of one kind is not counted. This check runs
                        // before the good is added to the trolley. The task icon pulses to 3x and
                        // back whether or not it counted.
                        for (int k = 0; k < PlaygroundController.Instance.taskGoodsList.Count; k++)
                        {

                            if (newObj.name == PlaygroundController.Instance.taskGoodsList[k].name)
                            {
                                if (TrolleyController.Instance.IsHasRoom())
                                {
                                    bool isNameInTrolley = false;
                                    PlaygroundController.Instance.taskDashesList[k].transform.DOScale(dashScale, 0.4f).SetEase(Ease.OutBack);
                                    /// проверяем товар в тележке с этим названием
                                    foreach (GoodController trolleyGood in TrolleyController.Instance.goodsInTrolley)
                                    {
                                        if (trolleyGood != null && (newObj.name == trolleyGood.name))
                                        {
                                            isNameInTrolley = true;
                                        }
                                    }
                                    if (!isNameInTrolley)
                                    {
                                        foreach (GoodController taskGood in PlaygroundController.Instance.taskGoodsList)
                                        {
                                            if (taskGood != null)
                                            {
                                                if (taskGood.name == newObj.name)
                                                {
                                                    PlaygroundController.Instance.taskGoodsInTrolleyCount++; /// увеличиваем кол-во товаров для задания
                                                    PlaygroundController.Instance.CheckIfTaskComplete();
                                                }
                                            }
                                        }
                                    }
                                }
                                PlaygroundController.Instance.taskGoodsList[k].transform.DOScale(new Vector3(3f, 3f, 0f), 0.5f).OnComplete(() =>
                                {
                                    PlaygroundController.Instance.taskGoodsList[k].transform.DOScale(Vector3.one, 0.5f);
                                });
                                break;
                            }
                        }
                        MoveToFreePlacHolder(newController, owner); /// перемещаем наш "клонированный обьект"
                        break;
                    }
                }
            }
            else
            {
                // The same task check, made by this GameObject's name; then the item is removed
                // from its shelf's list and flies itself.
                for (int k = 0; k < PlaygroundController.Instance.taskGoodsList.Count; k++)
                {

                    if (gameObject.name == PlaygroundController.Instance.taskGoodsList[k].name)
                    {
                        if (TrolleyController.Instance.IsHasRoom())
                        {
                            bool isNameInTrolley = false;
                            PlaygroundController.Instance.taskDashesList[k].transform.DOScale(dashScale, 0.4f).SetEase(Ease.OutBack);
                            /// проверяем товар в тележке с этим названием
                            foreach (GoodController trolleyGood in TrolleyController.Instance.goodsInTrolley)
                            {
                                if (trolleyGood != null)
                                {
                                    if (gameObject.name == trolleyGood.name)
                                    {
                                        isNameInTrolley = true;
                                        break;
                                    }
                                }
                            }
                            if (!isNameInTrolley)
                            {
                                foreach (GoodController taskGood in PlaygroundController.Instance.taskGoodsList)
                                {
                                    if (taskGood.name == name)
                                    {
                                        PlaygroundController.Instance.taskGoodsInTrolleyCount++;
                                        PlaygroundController.Instance.CheckIfTaskComplete();
                                    }
                                }
                            }
                        }
                        PlaygroundController.Instance.taskGoodsList[k].transform.DOScale(new Vector3(3f, 3f, 0f), 0.5f).OnComplete(() =>
                        {
                            PlaygroundController.Instance.taskGoodsList[k].transform.DOScale(Vector3.one, 0.5f);
                        });
                        break;
                    }
                }
                parentShelve.DeleteProduct(this);
                MoveToFreePlacHolder(this, owner);
            }
        }
    }

    /// <summary>
    /// Always returns true, and taps act for Characters.Hippo. The item's name is played as a voice
    /// clip, after the previous voice is released, only while playing and only if this good is not
    /// already in the trolley.
    /// </summary>
    public override bool OnTouchDown(Vector2 point)
    {
        bool isInTrolley = false;
        /// ПРОИГРЫВАЕМ ЗВУК ЕСЛИ ТОВАР НЕ ВЗЯТ
        foreach (GoodController trolleyGood in TrolleyController.Instance.goodsInTrolley)
        {
            // Matches only this very component, not another good with the same name.
            if (Equals(trolleyGood))
            {
                isInTrolley = true;
                break;
            }
        }
        if(!isInTrolley) { 
        if (PlaygroundController.Instance.gameState == GameStates.Playing)
        {
            AudioController.Release(StreamGroup.VOICE);
            AudioController.PlaySound(name, StreamGroup.VOICE);
        }
        }
        // While the trolley tutorial holds the round paused, the tap on the good its finger shows
        // is taken as in play; the tap on a good in the trolley view is the tutorial's last step,
        // also when a tap outside the view closed it and play went on.
        bool isTutorialStep = PlaygroundController.Instance.isTutorial && PlaygroundController.Instance.gameState == GameStates.Paused;
        if (PlaygroundController.Instance.gameState == GameStates.Playing || PlaygroundController.Instance.gameState == GameStates.PlayingOpenUi || isTutorialStep)
        {
            if (PlaygroundController.Instance.isTouchEnabled)
            {
                TouchAction(Characters.Hippo);
                if (isTutorialStep)
                {
                    PlaygroundController.Instance.trolleyTutorial.isNextStep = true;
                }
                if (isInTrolley && PlaygroundController.Instance.isTutorial)
                {
                    PlaygroundController.Instance.isTutorial = false;
                    PlaygroundController.Instance.trolleyTutorial.Hide();
                }
            }
        }
        return true;
    }
}
