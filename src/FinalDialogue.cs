/*
 * Opens the final panel with a sound and confetti that loops for as long as it plays.
 */
using OBTAVEL;
using UnityEngine;

public class FinalDialogue : OBTAVEL.DialoguePanel
{
    [SerializeField] private ParticleSystem confetti;
    public void OpenDialogue()
    {
        OBTAVEL.AudioController.PlaySound("ikonka", OBTAVEL.StreamGroup.FX);
        confetti.loop = true;
        confetti.Play();
        ShowPannel(true);
    }
}
