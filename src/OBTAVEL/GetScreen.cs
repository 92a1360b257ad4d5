using UnityEngine;

namespace OBTAVEL
{
    public static class GetScreen
    {
        /// <summary>
        /// World x of the main camera's left edge.
        /// </summary>
        public static float left
        {
            get { return Camera.main.ScreenToWorldPoint(Vector3.zero).x; }
        }
    }
}
