/*
 * Holds a public movement vector and a speed that defaults to 1.
 */
using UnityEngine;

public class gameManager : MonoBehaviour
{
    public Vector3 moveVectore;

    public float movementSpeed = 1;
}
