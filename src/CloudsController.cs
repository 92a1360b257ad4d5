/*
 * Scrolls each cloud to the right at speed units per second and wraps it back to world x -59 once
 * it reaches 59.
 */
using UnityEngine;

public class CloudsController : MonoBehaviour
{
    [SerializeField] Transform[] clouds;
    public float speed = 1;
    Vector3 start = new Vector3(-59f, 0f, 0f);
    Vector3 end = new Vector3(59f, 0f, 0f);
   
    
    void Update()
    {
        for (int i = 0; i < clouds.Length; i++)
        {
            Transform t = clouds[i];
            if(t.position.x >= end.x)
            {
                // Keeps the cloud's height and depth.
                t.position = new Vector3(start.x, t.position.y, t.position.z);
            }
            // The step is added after the wrap, so a wrapped cloud also moves this frame.
            t.position = t.position + new Vector3(Time.deltaTime * speed, 0f,0f);
        }
    }
}
