/*
 * ClickNo invokes whatever handler is assigned to the static Back action, and ClickYes does
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using OBTAVEL;
using DG.Tweening;

public class ConfirmButtons : MonoBehaviour
{
    public static System.Action Back;
    public void ClickNo()
    {
        Back();
    }

    public void ClickYes()
    {
    }
}
