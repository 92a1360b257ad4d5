/*
 * Shows a looping finger tap hint at a given point and hides it on request.
 */
using OBTAVEL;
using OBTAVEL_Tutorials;
using UnityEngine;

public class TrolleyTutorial
{
  FingerTutorial finger;
  public bool isNextStep;

  public TrolleyTutorial()
  {
    isNextStep = false;
    FingerManager.Init();
  }

  /// <summary>
  /// Any earlier hint is hidden before the new one replaces it, so only one plays at a time.
  /// </summary>
  public void Show(Transform tipPoint)
  {
    if (finger == null)
      finger = new FingerTutorial(new Tap(tipPoint, false).SetLoops(-1));
    else
    {
      finger.Hide();
      finger = new FingerTutorial(new Tap(tipPoint, false).SetLoops(-1));  
    }

    finger.Play();

  }

  public void Hide()
  {
    finger.Hide();
  }
}
