/*
 * Keeps up to six goods in a trolley, each in a slot, and toggles an enlarged view where the goods
 * can be touched. The scene slots under placeholdersGroup are split between freePlaceHolders and
 * filledPlaceHolders. GetFreePlaceHolder moves a random free slot to filled, and FreePlaceHolder
 * hands one back. CheckIfGoodsCountNotEqualPlacehldrs rebuilds both lists from TrolleyPlaceHolders
 * when their counts drift from the goods. Init must run before goods are added, because it creates
 * Owners and fills the slot lists; Release destroys the goods and empties the lists. ToggleUI
 * switches between two states: in the view, good i sits on UI slot i and the world is frozen; in
 * the trolley, good i returns to filled slot i. Taps on the trolley and taps outside closeUIZone
 * drive the toggle.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using OBTAVEL;
using UnityEngine;

public class TrolleyController : InputBase {
  public static TrolleyController Instance;

  /// <summary>
  /// Index order matters: good i is sent to trolleyUIPlaceholders[i] when the view opens and to
  /// filledPlaceHolders[i] when it closes.
  /// </summary>
  public List<GoodController> goodsInTrolley;
  /// <summary>
  /// extraPlaceholder receives goods that cannot take a normal slot: goods whose name matches one
  /// already inside, or any good when the trolley is full and the action is not PopOutFirst.
  /// </summary>
  public Transform placeholdersGroup, trolleyUIPlaceholdersGroup, extraPlaceholder;
  public BoxCollider2D closeUIZone;
  public Transform trolleyUIBackground;

  [HideInInspector] 
  public Animator animator;

  private List<Transform> freePlaceHolders = new List<Transform>();
  private List<Transform> filledPlaceHolders = new List<Transform>();
  private List<Transform> TrolleyPlaceHolders = new List<Transform>();
  private List<Transform> trolleyUIPlaceholders = new List<Transform>();

  /// <summary>
  /// Maps each good to the character that added it; Init creates it.
  /// </summary>
  public Dictionary<GoodController, Characters> Owners { get; private set; }
  public bool IsUiOpened { get; private set; }
  public BoxCollider2D Bc2d { get; private set; }

  void Awake () {
    Instance = this;
    Bc2d = GetComponent<BoxCollider2D>();
    animator = GetComponent<Animator>();
    this.trolleyUIBackground.localScale = Vector3.zero;
  }

  /// <summary>
  /// Pauses each good's tweens and disables the trolley collider so it takes no taps.
  /// </summary>
  public void freeze() {
    foreach (GoodController good in goodsInTrolley) {
      if (good != null) {
        good.transform.DOPause();
      }
    }
    Bc2d.enabled = false;
  }

  /// <summary>
  /// Kills the paused tweens rather than resuming them, then sends every good straight back to its
  /// filled slot.
  /// </summary>
  public void defrost() {
    foreach (GoodController good in goodsInTrolley) {
      if (good != null) {
        good.transform.DOKill();
      }
    }
    this.MoveGoodsFromUIToTrolley();
    Bc2d.enabled = true;
  }

  public void FreePlaceHolder (GoodController item) {
    if (item == null)
      return;

    // Removes the matching entry from both goodsInTrolley and Owners.
    for (int i = 0; i < goodsInTrolley.Count; i++) {
      if (i < goodsInTrolley.Count) {
        if (goodsInTrolley[i] != null && goodsInTrolley[i].Equals(item)) {
          Owners.Remove(goodsInTrolley[i]);
          goodsInTrolley.RemoveAt(i);
        }        
      }
    }

    item.transform.parent = PlaygroundController.Instance.gameObject.transform;

    // The slot at index 0 of filledPlaceHolders goes back to the free list, whichever slot held
    // the item.
    if (filledPlaceHolders.Count > 0)
      if (filledPlaceHolders[0] != null)
        freePlaceHolders.Add (filledPlaceHolders[0]);

    if (filledPlaceHolders.Count > 0)
      filledPlaceHolders.RemoveAt (0);

    // The good flies up and to the left over 0.1 s and is then destroyed.
    item.transform.DOLocalMoveX (-10f, 0.1f);
    item.transform.DOLocalMoveY (10f, 0.1f).OnComplete ( () => {
      if (item != null)
        Destroy (item.gameObject);
      
      item.Bc2d.enabled = true;
    });

    // Only the first task entry with the same name is updated: its dash is hidden and the
    // in-trolley count drops by one before the task is rechecked.
    for (int i = 0; i < PlaygroundController.Instance.taskGoodsList.Count; i++) {
      if (PlaygroundController.Instance.taskGoodsList[i].name == item.name) {
        PlaygroundController.Instance.taskDashesList[i].transform.localScale = Vector3.zero;
        PlaygroundController.Instance.taskGoodsInTrolleyCount--;
        PlaygroundController.Instance.CheckIfTaskComplete ();
        break;
      }
    }

    // Once the last good leaves, ToggleUI flips the view state.
    if (this.goodsInTrolley.Count == 0)
      this.ToggleUI ();
  }

  public Transform GetFreePlaceHolder (GoodController similar) {
    Transform place;

    // With six goods, PopOutFirst reuses the oldest good's slot. That good is reparented to the
    // trolley, flies off towards (-5, 10) and is destroyed, and the slot stays in
    // filledPlaceHolders, so the slot lists do not change.
    if (!IsHasRoom ()) {
      switch (PlaygroundController.Instance.TrolleyControl) {
        case FullTrolleyAction.PopOutFirst:
          place = goodsInTrolley[0].transform.parent;
          goodsInTrolley[0].transform.parent = base.transform;
          GoodController oldestGood = goodsInTrolley[0];
          Owners.Remove(oldestGood);
          oldestGood.transform.DOMoveX(-5, 0.5f);
          oldestGood.transform.DOMoveY(10, 0.5f).OnComplete(() => {
            Destroy(oldestGood.gameObject);
          }); 
          goodsInTrolley.RemoveAt(0);
          return place;
        
        case FullTrolleyAction.PutBack:
            return extraPlaceholder;
        default:
            return extraPlaceholder;
      }
    }

    // A good whose name matches one already inside goes to extraPlaceholder instead of taking a
    // slot.
    foreach (GoodController item in this.goodsInTrolley) {
      if (item != null) {
        if (similar.name == item.name) {
          return extraPlaceholder;
        }
      }
    }

    // The int overload of Random.Range excludes the upper bound, so with four free slots the index
    // runs from 0 to 3.
    int random = UnityEngine.Random.Range (0, freePlaceHolders.Count);
    filledPlaceHolders.Add (freePlaceHolders[random]);
    place = freePlaceHolders[random];
    freePlaceHolders.RemoveAt (random);
    return place;
  }

  public void AddToTrolley (GoodController obj, Characters owner) {
    // Adds nothing once six goods are present; Owners.Add throws if obj is already a key.
    if (IsHasRoom ()) {
      this.goodsInTrolley.Add(obj);
      Owners.Add(obj, owner);
    }
  }

  public bool IsHasRoom () {
    // Capacity is six: five goods give true, six give false.
    return goodsInTrolley.Count < 6;
  }

  /// <summary>
  /// Kills running tweens first, so earlier trolley moves do not compete with the moves into the
  /// view.
  /// </summary>
  public void MoveGoodsFromTrolleyToUI () {
    foreach (GoodController good in goodsInTrolley) {
      if (good != null) {
        good.transform.DOKill();
      }
    }
    for (int i = 0; i < goodsInTrolley.Count; i++) {
      if (goodsInTrolley[i] != null) {
        // The interface sorting layer draws goods above the view background, and z is set to 0 for
        // each target.
        goodsInTrolley[i].spriteRenderer.sortingLayerName = "interface";
        goodsInTrolley[i].transform.DORotate (Vector3.zero, 0.3f);
        goodsInTrolley[i].transform.DOMove (new Vector3(trolleyUIPlaceholders[i].position.x, trolleyUIPlaceholders[i].position.y, 0), .3f);
      }
    }
  }

  public void MoveGoodsFromUIToTrolley () {
    for (int i = 0; i < goodsInTrolley.Count; i++) {
      if (goodsInTrolley[i] != null) {
        // Goods beyond the count of filled slots stay where they are; the rest are reparented and
        // tilted by a random 0 to 69 degrees.
        if (i < filledPlaceHolders.Count && i < goodsInTrolley.Count) {
          if (filledPlaceHolders[i] != null) { 
            goodsInTrolley[i].transform.parent = filledPlaceHolders[i];
            goodsInTrolley[i].transform.DOLocalMove (Vector3.zero, 0.3f);
            goodsInTrolley[i].transform.DORotate (new Vector3 (0, 0, UnityEngine.Random.Range (0, 70)), 0.3f);
            goodsInTrolley[i].spriteRenderer.sortingLayerName = "Middle";
          }
        }
      }
    }
  }

  public void SetTouchGoodsInTrolley (bool state) {
    foreach (GoodController item in this.goodsInTrolley) {
      if (item != null) {
        item.Bc2d.enabled = state;
      }
    }
  }

  /// <summary>
  /// Walks animatedObjects from the end, so RemoveAt does not shift entries that are not yet
  /// checked.
  /// </summary>
  void UpdateAnimatedList () {
    // Keeps only the goods that are in the trolley.
    for (int k = PlaygroundController.Instance.animatedObjects.Count - 1; k >= 0; k--) {
      if (!goodsInTrolley.Contains(PlaygroundController.Instance.animatedObjects[k])) {
        PlaygroundController.Instance.animatedObjects.RemoveAt(k);
      }
    }
  }

  /// <summary>
  /// Hides every task dash, but only when the trolley is empty.
  /// </summary>
  void UpdateTaskList () {
    if(goodsInTrolley.Count == 0) {
      foreach (Transform item in PlaygroundController.Instance.taskDashesList) {
        item.localScale = Vector3.zero;
      }
    }
  }

  void CheckIfGoodsCountNotEqualPlacehldrs () {
    // First returns filled slots that have no child to the free list; k-- keeps the next entry
    // from being skipped after RemoveAt.
    for (int k = 0; k < this.filledPlaceHolders.Count; k ++) {
      if (this.filledPlaceHolders[k].childCount == 0) {
        this.freePlaceHolders.Add(this.filledPlaceHolders[k]);
        this.filledPlaceHolders.RemoveAt(k--);
      }
    }

    // On a mismatch, every slot is freed and good i is placed in TrolleyPlaceHolders[i]. Example
    // with three goods and six slots: filled becomes slots 0, 1 and 2. At i = 2 the loop removes
    // free indices 2, 1 and 0, from the top down so the lower indices stay valid, leaving slots 3,
    // 4 and 5 free.
    if (this.goodsInTrolley.Count != this.filledPlaceHolders.Count) {
      this.filledPlaceHolders.Clear();
      this.freePlaceHolders.Clear();

      foreach (Transform item in this.TrolleyPlaceHolders) {
        this.freePlaceHolders.Add(item);
      }

      for (int i = 0; i < this.goodsInTrolley.Count; i++) {
        print("i=" + i);
        if(goodsInTrolley[i] != null) {
          goodsInTrolley[i].transform.parent = TrolleyPlaceHolders[i];
          goodsInTrolley[i].transform.DOLocalMove (Vector3.zero, 0.3f);
          goodsInTrolley[i].transform.DORotate (new Vector3 (0, 0, UnityEngine.Random.Range (0, 70)), 0.3f);
          goodsInTrolley[i].spriteRenderer.sortingLayerName = "Default";
          this.filledPlaceHolders.Add(this.freePlaceHolders[i]);
          if(i == goodsInTrolley.Count - 1) {
            for (int j = i; j >= 0; j--) {
              if(j < freePlaceHolders.Count) {
                this.freePlaceHolders.RemoveAt(j);
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Disables the trolley collider and hides fullGui before either branch, then prunes destroyed
  /// goods, with i-- so the next entry is not skipped.
  /// </summary>
  public void ToggleUI () {
    Bc2d.enabled = false;
    PlaygroundController.Instance.fullGui.gameObject.SetActive(false);

    for (int i = 0; i < goodsInTrolley.Count; i++) {
            if(goodsInTrolley[i] == null)
              goodsInTrolley.RemoveAt(i--);
        }

    // Closing: touch stays off for 0.4 s, and the collider returns only if goods remain.
    // animatedObjects is pruned at 0.35 s, just before touch returns.
    if (this.IsUiOpened) {
      this.IsUiOpened = false;
      PlaygroundController.Instance.isTouchEnabled = false;

      DOVirtual.DelayedCall(0.4f, () => {
        if (goodsInTrolley.Count != 0)
          Bc2d.enabled = true;
        
        PlaygroundController.Instance.isTouchEnabled = true;
      });

      DOVirtual.DelayedCall(0.35f, () => {
        UpdateAnimatedList();
      });

      // Order matters: the world is defrosted, the goods go back to their slots and the slot lists
      // are reconciled, and only then are the task dashes and completion checked.
      SetTouchGoodsInTrolley(false);
      PlaygroundController.Instance.DefrostWorld();
      MoveGoodsFromUIToTrolley();
      CheckIfGoodsCountNotEqualPlacehldrs();
      UpdateTaskList();
      PlaygroundController.Instance.CheckIfTaskComplete();
      
      this.trolleyUIBackground.DOScale (Vector3.zero, 0.3f);
      PlaygroundController.Instance.gameState = GameStates.Playing;
             
    } else {
      PlaygroundController.Instance.isTouchEnabled = false;

      // IsUiOpened becomes true only after 0.4 s, so the outside-tap close in Update cannot fire
      // mid-animation. The collider returns only if goods remain; an empty view closes on a tap
      // outside.
      DOVirtual.DelayedCall(0.4f, () => {
        if (goodsInTrolley.Count != 0) {
          Bc2d.enabled = true;
        }  
        IsUiOpened = true;
        PlaygroundController.Instance.isTouchEnabled = true;

        SetTouchGoodsInTrolley(true);
      });

      UpdateTaskList();
      MoveGoodsFromTrolleyToUI();
      AudioController.PlaySound("buublePop", StreamGroup.FX);

      // Goods become touchable when the 0.3 s scale-in ends, and again at 0.4 s.
      this.trolleyUIBackground.DOScale (new Vector3 (0.9f, 0.7f, 0f), 0.3f)
        .SetEase (Ease.OutBack)
        .OnComplete (() => SetTouchGoodsInTrolley(true));

      PlaygroundController.Instance.gameState = GameStates.PlayingOpenUi;
      PlaygroundController.Instance.FreezeWorld();
    }
  }

  public override bool OnTouchDown (Vector2 point) {
    // The trolley tutorial's step on the trolley waits for this tap.
    if (PlaygroundController.Instance.isTutorial && PlaygroundController.Instance.gameState == GameStates.Paused)
      PlaygroundController.Instance.trolleyTutorial.isNextStep = true;
    // A tap with an empty trolley only advances the tutorial; the method returns true in every
    // case.
    if (this.goodsInTrolley.Count > 0) {
      this.ToggleUI();
    }
    return true;
  }

  /// <summary>
  /// Must run before AddToTrolley, which needs Owners; the trolley collider starts disabled until
  /// ToggleUI or defrost enables it.
  /// </summary>
  public void Init () {
    this.Owners = new Dictionary<GoodController, Characters>();

    foreach (Transform placeholder in this.trolleyUIPlaceholdersGroup) {
      this.trolleyUIPlaceholders.Add(placeholder);
    }

    foreach (Transform placeholder in this.placeholdersGroup) {
      this.freePlaceHolders.Add(placeholder);
      this.TrolleyPlaceHolders.Add(placeholder);
    }

    Bc2d.enabled = false;
    IsUiOpened = false;
    PlaygroundController.Instance.isTouchEnabled = true;
  }

  /// <summary>
  /// Also destroys anything parented to extraPlaceholder, then empties the goods and the three slot
  /// lists; trolleyUIPlaceholders is kept.
  /// </summary>
  public void Release () {
    foreach (GoodController good in this.goodsInTrolley) {
      if (good != null)
        Destroy(good.gameObject);
    }

    foreach (Transform child in extraPlaceholder.gameObject.transform) {
      Destroy(child.gameObject);
    }

    this.goodsInTrolley.Clear ();
    this.freePlaceHolders.Clear ();
    this.filledPlaceHolders.Clear ();
    this.TrolleyPlaceHolders.Clear();
  }

  void Update () {
    // Any touch or left or right click is tested at Input.mousePosition. A point outside
    // closeUIZone closes the view, but only once IsUiOpened has been set after the opening delay.
    if (Input.touchCount > 0 || Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
      if (!closeUIZone.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition)))
        if(IsUiOpened)
          ToggleUI ();
    }
  }
}
