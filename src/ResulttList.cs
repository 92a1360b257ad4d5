/*
 * Animates one character's result list at the end of a round. Start records the resting X, and
 * Init pairs each item slot with its value slot and shrinks both to zero. ShowResult slides the
 * list to posX, fills and pops the slots one after another with sounds, then hands control back to
 * PlaygroundController. HideList slides the list back to the recorded X and deactivates it.
 */
using OBTAVEL;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ResulttList : MonoBehaviour {
    public float startPosX;
    public float posX;
    public Transform setPointsOb;
    public Transform setPointsVal;
    public List<Sprite> spritesVal;
    public GameObject personage;
    public Transform List;
    public SpriteRenderer[] skinsElements;
    public Sprite[] skins;

    [SerializeField]
    private Characters _player;

    private List<SpriteRenderer> setOb;
    private List<SpriteRenderer> setVal;

    /// <summary>
    /// startPosX must be read before any ShowResult move, since HideList returns the list to it.
    /// </summary>
    public void Start() {
        startPosX = transform.position.x;
        Init();
    }

    void OnDestroy() {
        // KillAll stops every DOTween tween in the scene, not only this list's.
        DOTween.KillAll();
    }

	public void Init () {
        setOb = new List<SpriteRenderer>();
        setVal = new List<SpriteRenderer>();

        // Child i of setPointsOb pairs with child i of setPointsVal, so the value group needs at
        // least as many children.
        for (int i = 0; i < setPointsOb.childCount; i++) {
            setOb.Add(setPointsOb.GetChild(i).GetComponent<SpriteRenderer>());
            setOb[i].transform.localScale = Vector2.zero;
            setVal.Add(setPointsVal.GetChild(i).GetComponent<SpriteRenderer>());
            setVal[i].transform.localScale = Vector2.zero;
        }
    }

    public void ShowList() {
        // Only George's list swaps its first two skin sprites, and only while George is a bad boy.
        if (PlaygroundController.Instance.george.IsBadBoy && _player == Characters.George) {
            skinsElements[0].sprite = skins[0];
            skinsElements[1].sprite = skins[1];
        }
    }

    /// <summary>
    /// Three branches: the hippo with an empty basket plays a voice line then continues to George's
    /// list; a non-empty basket animates each item, then the hippo's list continues to George's and
    /// George's ends through Mom; an empty basket otherwise reports through Mom only when this list
    /// belongs to George.
    /// </summary>
    public void ShowResult(List<Sprite> goods, List<int> val, Characters character) {
        // Slot i pops at delay + (delay + timeProcess) * i, so with 1.5 and 0.3 the items appear
        // at 1.5s, 3.3s and 5.1s; when no value is 1, delay drops to 0.3, giving 0.3s, 0.9s and
        // 1.5s.
        float timeProcess = 0.3f;
        float delay = 1.5f;
        int k = 0;
        int j = 0;
        int numS = 1;

        if (character == Characters.Hippo && goods.Count == 0) {
            TweenCallback addCall = delegate () {
                // The value PlaySound returns is the wait before ContinueResult runs.
                DOVirtual.DelayedCall(AudioController.PlaySound("mp_add_16", StreamGroup.VOICE), delegate () {
                    PlaygroundController.Instance.ContinueResult();
                }, false);
            };
            DOVirtual.DelayedCall(2, addCall);
        } else if (goods.Count != 0) {
            transform.DOMoveX(posX, 0.5f).OnComplete(delegate () {
                AudioController.Release(StreamGroup.VOICE);

                // The voice line depends on whether any value equals 1 and on which player owns
                // this list.
                if (val.Contains(1)) {
                    if (_player == Characters.George) {
                        AudioController.PlaySound("mp_add_10", StreamGroup.VOICE);
                    } else {
                        AudioController.PlaySound("mp_add_9", StreamGroup.VOICE);
                    }
                }
                else {
                    delay = 0.3f;
                    if (_player == Characters.George) {
                        AudioController.PlaySound("mp_add_17", StreamGroup.VOICE);
                    } else {
                        AudioController.PlaySound("mp_add_16", StreamGroup.VOICE);
                    }
                }

                // goods and val are read by the same index, so goods.Count must not exceed the
                // slot count and every val entry must be a valid index into spritesVal.
                for (int i = 0; i < goods.Count; i++) {
                    setOb[i].sprite = goods[i];
                    setVal[i].sprite = spritesVal[val[i]];
                    setVal[i].transform.DOScale(Vector2.one, timeProcess).SetDelay(delay + (delay + timeProcess) * (i)).OnComplete(delegate () {
                        // Start times rise with i, so these callbacks finish in slot order and j
                        // tracks the slot just shown; numS gives each sound for a value of 1 the
                        // next number in turn.
                        if (val[j] == 1) {
                            AudioController.PlaySound("mp_add_1" + numS.ToString(), StreamGroup.VOICE);
                            numS++;
                        }
                        else {
                            AudioController.PlaySound("buublePop", StreamGroup.FX);
                        }
                        j++;
                    });
                    setOb[i].transform.DOScale(Vector2.one * 2, timeProcess).SetDelay(delay + (delay + timeProcess) * (i)).OnComplete(delegate () {
                        k++;

                        // k counts finished item tweens; after the last one, a 2 second wait leads
                        // to ContinueResult for the hippo's list or to MomEndSays for any other
                        // character.
                        if (k >= goods.Count) {
                            if (character == Characters.Hippo) {
                                DOVirtual.DelayedCall(2, delegate () {
                                    PlaygroundController.Instance.ContinueResult();
                                });
                            } else {
                                DOVirtual.DelayedCall(2, delegate () {
                                    PlaygroundController.Instance.MomEndSays();
                                });
                            }
                        }
                    });
                }
            });
        } else if (_player == Characters.George) {
            TweenCallback addCall = delegate () {
                PlaygroundController.Instance.MomEndSays();
            };
            DOVirtual.DelayedCall(AudioController.PlaySound("mp_add_17", StreamGroup.VOICE), addCall, false);
        }
    }

    public void HideList() {
        transform.DOMoveX(startPosX, 0.5f).SetEase(Ease.OutQuad).OnComplete(delegate () {
            gameObject.SetActive(false);
        });
    }
}
