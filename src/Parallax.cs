using UnityEngine;
using OBTAVEL;

/// <summary>
/// Scrolls tiles left and recycles each one that leaves the screen to the right of the last tile.
/// </summary>
public class Parallax : MonoBehaviour {

    public Transform[] _transforms;

    private Transform lastTransform;
    private float offset;
    private float leftRange;
    
    void Start () {
        // Every tile is assumed to have the width of the first.
        offset = _transforms[0].GetComponent<SpriteRenderer>().bounds.size.x;
        lastTransform = _transforms[_transforms.Length - 1];
        // A tile is recycled once fully past the left edge, one tile width beyond it.
        leftRange = GetScreen.left - offset;
    }
	
	public void ParallaxMove(float gameSpeed)
    {
        Vector3 velocity = new Vector3(Time.deltaTime * gameSpeed, 0, 0);
        for (int i = 0; i < _transforms.Length; i++)
        {
            if(_transforms[i].position.x <= leftRange)
            {
                // Placing it one width after the last recycled tile keeps the row gap-free; a last
                // tile earlier in the array has already moved this frame.
                float xPosition = lastTransform.position.x + offset;
                if (System.Array.IndexOf(_transforms, lastTransform) < i)
                    xPosition += velocity.x;

                _transforms[i].position = new Vector3(xPosition, _transforms[i].position.y, _transforms[i].position.z);
                lastTransform = _transforms[i];
            }

            _transforms[i].position -= velocity;
        }
        
    }
}
