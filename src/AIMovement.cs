/*
 * Moves this object back and forth along its local x axis by 0.1 each frame, flipping the sprite
 * so it faces the way it is moving.
 */
using UnityEngine;

public class AIMovement : MonoBehaviour
{

    float x, y, z;
    public TheStack theStack;
    private int scoreCount;
    /// <summary>
    /// Only turnRight is initialised to true; turnLeft defaults to false, so the first frames move
    /// right.
    /// </summary>
    private bool turnLeft, turnRight = true;
    private SpriteRenderer sprite;


    // Use this for initialization
    void Start()
    {
        x = transform.position.x;
        y = transform.localPosition.y;
        z = transform.localPosition.z;
        sprite = GetComponent<SpriteRenderer>();
    }


    void FixedUpdate()
    {


    }

    void Update()
    {
        // Direction reverses at x 30 and x 123; e.g. at 123.05 turnLeft is set and x then drops by
        // 0.1 each frame until it falls below 30.
        if (transform.localPosition.x < 30)
        {
            turnRight = true;
            turnLeft = false;
        }
        if (transform.localPosition.x > 123)
        {
            turnRight = false;
            turnLeft = true;
        }
        if (turnLeft)
        {
            x -= 0.1f;
            sprite.flipX = false;
        }

        if (turnRight)
        {
            sprite.flipX = true;
            x += 0.1f;
        }
        // y and z keep their Start values, so only x changes.
        transform.localPosition = new Vector3(x, y, z);
    }
}
