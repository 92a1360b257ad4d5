using System.Collections.Generic;
using UnityEngine;

namespace OBTAVEL_Tutorials
{
    /// <summary>
    /// A pool of fingers made from the "Finger" prefab (Resources). A finger given out is occupied
    /// until it is released; fingers destroyed with their scene drop out of the pool.
    /// </summary>
    public static class FingerManager
    {
        private const string FingerPrefab = "Finger";

        private static GameObject prefab;
        private static readonly List<Finger> fingers = new List<Finger>();

        public static void Init()
        {
            prefab = Resources.Load<GameObject>(FingerPrefab);
            fingers.RemoveAll(f => f == null);
        }

        public static Finger GetAvaliableFinger()
        {
            Finger finger = fingers.Find(f => f != null && f.isAvaliable);
            if (finger == null)
            {
                GameObject go = Object.Instantiate(prefab);
                go.SetActive(false);
                finger = go.GetComponent<Finger>();
                fingers.Add(finger);
            }
            finger.Ocupy();
            return finger;
        }
    }
}
