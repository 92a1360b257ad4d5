/*
 * Keeps the characters that hints may point at. SetCharacters refills the list, Play asks a random
 * one to react with TouchMe, Remove drops a character once it has been chosen, and PlaySoundTips
 * plays a random hint phrase on the voice group.
 */
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL;

namespace Carusel
{
    public class TipsController
    {
        private List<Character> characters;
        private string[] uvPhrase = new string[4] { "uv-hp-96", "uv-hp-97", "uv-hp-98", "uv-hp-118" };


        public void SetCharacters(Character[] all)
        {
            if (characters != null)
            {
                characters.Clear();
            }
            else
            {
                characters = new List<Character>();
            }

            for (int i = 0; i < all.Length; i++)
            {
                characters.Add(all[i]);
            }
        }

        public void Play()
        {
            // Needs SetCharacters to have been called with at least one character: with an empty
            // list, Random.Range(0, 0) gives 0, and the index is out of range.
            characters[Random.Range(0, characters.Count)].TouchMe();
        }

        public void PlaySoundTips()
        {
            // The upper bound is exclusive, so every phrase can be picked.
            AudioController.PlaySound(uvPhrase[Random.Range(0, uvPhrase.Length)], StreamGroup.VOICE);
        }

        /// <summary>
        /// Removes only the first character with that Name and returns at once, so the index shift
        /// caused by RemoveAt never matters.
        /// </summary>
        public void Remove(Players c)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].Name == c)
                {
                    characters.RemoveAt(i);
                    return;
                }
            }
        }
    }
}
