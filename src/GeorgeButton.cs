/*
 * Lets a character choice be made once: a click hands this button to the SwitchPersonge
 * controller, blocks further clicks, and copies badGeorge into the playground character's bad-boy
 * flag.
 */
using Spine.Unity;
using UnityEngine;

public class GeorgeButton : MonoBehaviour
{
    public bool isEnable { get; set; }

    public SwitchPersonge controller;

    public int numAnimation;

    public SkeletonAnimation george;

    public bool badGeorge;

    public void BtnClick()
    {
        if (isEnable)
        {
            controller.Switch(this);
            isEnable = false;
            PlaygroundController.Instance.george.IsBadBoy = badGeorge;
        }
    }

    /// <summary>
    /// Plays the "&lt;numAnimation&gt;_click" clip once and queues the looping
    /// "&lt;numAnimation&gt;" clip after it; ChoiceIsMade(1f) runs when the click clip ends.
    /// </summary>
    public void ClickAnimation(SwitchPersonge switchController)
    {
        george.state.SetAnimation(0, numAnimation + "_click", false).End += delegate
        {
            switchController.ChoiceIsMade(1f);
        };
        george.state.AddAnimation(0, numAnimation.ToString(), true, 0f);
    }

    private void Start()
    {
        isEnable = true;
    }
}
