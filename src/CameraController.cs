using UnityEngine;

public class CameraController : MonoBehaviour {
    private Vector3 cameraPos;
    

	// Use this for initialization
	void Start () {
		// Keeps the camera's own z, in front of the sprites at z 0.
		cameraPos = transform.position;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Holds x fixed at 12 and keeps the camera 100 units above the last block once stacking
		// starts.
		if(TheStack.isStacked)
        {
            cameraPos.x = 12f;
            cameraPos.y = TheStack.lastBlockPos.y + 100f;
            transform.position = cameraPos;
        }
	}
}
