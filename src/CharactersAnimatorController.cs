/*
 * Drives one character's Animator parameters and plays that character's sounds, with the character
 * type choosing which parameters and clips apply. Awake caches the Animator, and every animation
 * method below depends on it, so none of them can run before Awake. backToIdle is the common
 * reset: both random action methods call it first, so each action starts from cleared flags. The
 * checkout beep also raises the shared price on PlaygroundController and rewrites its on-screen
 * text.
 */
using UnityEngine;
using OBTAVEL;
using System;


public enum CharactersState
{
    BEE_STANDING,
    BEE_GOING,
    BEE_LAUGHING
}

public class CharactersAnimatorController : MonoBehaviour
{
    public Characters characterType;
    public AudioClip laughterAudioclip;

    /// <summary>
    /// This is taken from the same GameObject in Awake and stays null until then.
    /// </summary>
    public Animator animator { get; set; }

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void beep()
    {
        AudioController.PlaySound("CheckoutBeep", StreamGroup.FX, 1, false);
        // Integer Random.Range excludes its upper bound, so each beep adds 3 to 9 to the running
        // price, and the screen shows the new total.
        PlaygroundController.Instance.price += UnityEngine.Random.Range(3, 10);
        PlaygroundController.Instance.ScreenPriceMesh.text = PlaygroundController.Instance.price.ToString();

    }
    public void peppaThisWay()
    {
        AudioController.PlaySound("PeppaThisWay", StreamGroup.FX, 1, false);
    }
    /// <summary>
    /// Unlike randomAction, this always ends with isLaughing set, whatever the character type.
    /// </summary>
    public void randomObligatoryAction()
    {
        backToIdle();
        animator.SetBool("isLaughing", true);
    }

    public void randomAction()
    {
        // Flags set below stay set until the next backToIdle, which clears them at the start of
        // the following call.
        backToIdle();
        switch (characterType)
        {
            case Characters.Hippo:
                // Hippo draws 0 to 11. Only a 7, a 1 in 12 chance, sets laughing. A 5 leaves both
                // flags false, and any other draw changes nothing after the reset.
                int rnd = UnityEngine.Random.Range(0, 12);
                if (rnd == 5)
                {
                    animator.SetBool("isGrunting", false);
                    animator.SetBool("isLaughing", false);
                }
                if (rnd == 7)
                {
                    animator.SetBool("isGrunting", false);
                    animator.SetBool("isLaughing", true);
                }
                break;
            case Characters.George:
            case Characters.Dad:
                // George and Dad draw 0 to 14, and only a 1, a 1 in 15 chance, sets laughing. The
                // other character types get only the reset.
                rnd = UnityEngine.Random.Range(0, 15);
                switch (rnd)
                {
                    case 0:
                        break;
                    case 1:
                        animator.SetBool("isLaughing", true);
                        break;
                }
                break;
        }
    }

    public void grunt()
    {
        // Only Dad, Hippo and George have grunt clips, so the other types play nothing.
        switch (characterType)
        {
            case Characters.Dad:
                AudioController.PlaySound("DadGruning", StreamGroup.FX, 1, false);
                break;
            case Characters.Hippo:
                AudioController.PlaySound("PeppaGrunting", StreamGroup.FX, 1, false);
                break;
            case Characters.George:
                AudioController.PlaySound("GeorgeGrunting", StreamGroup.FX, 1, false);
                break;
        }
    }
    public void backToIdle()
    {

        // Each type clears only the parameters its own Animator uses. Types without a case here
        // are left untouched.
        switch (characterType)
        {
            case Characters.Hippo:
                animator.SetBool("isGrunting", false);
                animator.SetBool("isLaughing", false);
                break;
            case Characters.Dad:
                animator.SetBool("isLaughing", false);
                animator.SetBool("isGrunting", false);
                animator.SetBool("isJumping", false);
                break;
            case Characters.George:
                animator.SetBool("isGrunting", false);
                animator.SetBool("isLaughing", false);
                animator.SetBool("isJumping", false);
                break;
            case Characters.Cashier:
                animator.SetBool("ButtonPress", false);
                animator.SetBool("PlateOut", false);
                break;
            case Characters.PayedGUI:
                animator.SetBool("TooMuch", false);
                break;
        }
        
    }
    public void plateOut()
    {
        // GetReady is cleared here, but backToIdle never clears it. For the Cashier, backToIdle
        // clears PlateOut and ButtonPress.
        animator.SetBool("PlateOut", true);
        animator.SetBool("GetReady", false);
    }

    public void stand()
    {
        // This shares the Move bool with Move(), so the two calls simply toggle walking on and
        // off.
        animator.SetBool("Move", false);
    }

    public void laughter()
    {
        switch (characterType)
        {
            case Characters.Dad:
                AudioController.PlaySound("DadLaughing", StreamGroup.FX, 1, false);
                break;
            case Characters.Hippo:
                AudioController.PlaySound("PeppaLaughing", StreamGroup.FX, 1, false);
                break;
            case Characters.George:
                AudioController.PlaySound("GeorgeLaughing", StreamGroup.FX, 1, false);
                break;
        }
    }

    public void jump()
    {
        
        // Jump is a trigger, so it resets itself and needs no matching clear in backToIdle.
        animator.SetTrigger("Jump");
    }

    public void Move()
    {
        animator.SetBool("Move", true);
    }
}
