/*
 * Each frame, pressing Space fires the animator's "Laugh" trigger.
 */
using UnityEngine;

public class Hogwarts : MonoBehaviour
{
    public Animator animator;

    private void Start()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            animator.SetTrigger("Laugh");
        }
    }
}
