/*
 * Drives this object's child clouds across the sky above the tower. Each frame it reads every
 * child's local position and marks any cloud past x ±60 as inactive. One random draw then picks at
 * most one idle cloud among the first six to relaunch at a height above TheStack.lastBlockPos.
 * Each cloud's direction flags push it 0.1 units per frame and keep it marked active. Positions
 * are written back only once TheStack.scoreCount reaches 3.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour
{
    float timer = 5;
    float randomNum;
    private GameObject[] cloud;
    private bool cloud1Active, cloud2Active, cloud3Active, cloud4Active, cloud5Active, cloud6Active;
    /// <summary>
    /// These hold per-child copies of local position; they are refilled from the transforms each
    /// frame and edited before being written back.
    /// </summary>
    private float[] x, y, z;
    private Vector3 cameraPosition;
    public Camera mainCamera;
    /// <summary>
    /// Direction flags for cloud indices 0 to 5. Both flags stay false until a cloud is first
    /// relaunched, and each relaunch sets a cloud's pair to opposite values.
    /// </summary>
    private bool cloud0Right, cloud0Left, cloud2Right, cloud2Left, cloud3Right, cloud3Left, cloud4Right, cloud4Left,
        cloud5Right, cloud5Left, cloud1Right, cloud1Left;
    public static float towerHeight;
    bool[] isActive;
    public TheStack TheStack;

    // Use this for initialization
    void Start()
    {
        // The arrays are indexed in child order, and the code below addresses indices 0 to 5
        // directly, so at least six children are expected.
        x = new float[transform.childCount];
        y = new float[transform.childCount];
        z = new float[transform.childCount];
        isActive = new bool[transform.childCount];
        cloud = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            cloud[i] = transform.GetChild(i).gameObject;
        }
        mainCamera = Camera.main;
        cameraPosition = mainCamera.transform.position;
    }


    // Update is called once per frame
    void Update()
    {

        for (int i = 0; i < transform.childCount; i++)
        {
            x[i] = cloud[i].transform.localPosition.x;
            y[i] = cloud[i].transform.localPosition.y;
            z[i] = cloud[i].transform.localPosition.z;
        }
        cameraPosition = mainCamera.transform.position;


        for (int i = 0; i < transform.childCount; i++)
        {
            // A cloud past either edge becomes eligible for relaunch in this frame's draw; the
            // direction blocks below mark it active again later in the same frame.
            if (cloud[i].transform.localPosition.x < -60 || cloud[i].transform.localPosition.x > 60)
            {
                isActive[i] = false;
            }
        }


        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        if (timer <= 0)
        {
            timer = 5;
        }
        // With int arguments, Random.Range returns 0 to 249, so each of the six clouds has a 1 in
        // 250 chance per frame of being picked.
        randomNum = Random.Range(0, 250);
        if (randomNum == 0 && !isActive[0])
        {
            // Cloud 0 is placed 50 to 99 units above the top block; clouds 1 to 5 are placed 15 to
            // 99 units above it.
            y[0] = TheStack.lastBlockPos.y + Random.Range(50, 100);
            // A cloud that left past -60 heads right, and one past 60 heads left, so it crosses
            // back through the view. A cloud between the edges keeps its previous direction.
            if (cloud[0].transform.localPosition.x < -60)
            {
                cloud0Right = true;
                cloud0Left = false;
            }
            if (cloud[0].transform.localPosition.x > 60)
            {
                cloud0Right = false;
                cloud0Left = true;
            }

        }
        if (randomNum == 1 && !isActive[1])
        {
            y[1] = TheStack.lastBlockPos.y + Random.Range(15, 100);
            if (cloud[1].transform.localPosition.x < -60)
            {
                cloud1Right = true;
                cloud1Left = false;
            }
            if (cloud[1].transform.localPosition.x > 60)
            {
                cloud1Right = false;
                cloud1Left = true;
            }
        }
        if (randomNum == 2 && !isActive[2])
        {
            y[2] = TheStack.lastBlockPos.y + Random.Range(15, 100);
            if (cloud[2].transform.localPosition.x < -60)
            {
                cloud2Right = true;
                cloud2Left = false;
            }
            if (cloud[2].transform.localPosition.x > 60)
            {
                cloud2Right = false;
                cloud2Left = true;
            }
        }
        if (randomNum == 3 && !isActive[3])
        {
            y[3] = TheStack.lastBlockPos.y + Random.Range(15, 100);
            if (cloud[3].transform.localPosition.x < -60)
            {
                cloud3Right = true;
                cloud3Left = false;
            }
            if (cloud[3].transform.localPosition.x > 60)
            {
                cloud3Right = false;
                cloud3Left = true;
            }
        }
        if (randomNum == 4 && !isActive[4])
        {
            y[4] = TheStack.lastBlockPos.y + Random.Range(15, 100);
            if (cloud[4].transform.localPosition.x < -60)
            {
                cloud4Right = true;
                cloud4Left = false;
            }
            if (cloud[4].transform.localPosition.x > 60)
            {
                cloud4Right = false;
                cloud4Left = true;
            }
        }
        if (randomNum == 5 && !isActive[5])
        {
            y[5] = TheStack.lastBlockPos.y + Random.Range(15, 100);
            if (cloud[5].transform.localPosition.x < -60)
            {
                cloud5Right = true;
                cloud5Left = false;
            }
            if (cloud[5].transform.localPosition.x > 60)
            {
                cloud5Right = false;
                cloud5Left = true;
            }
        }


        // The cloud moves 0.1 local units per frame and is re-marked active, so only the ±60 test
        // above can free it for relaunch.
        if (cloud0Right)
        {
            x[0] += 0.1f;
            isActive[0] = true;
        }
        if (cloud0Left)
        {
            x[0] -= 0.1f;
            isActive[0] = true;
        }

        if (cloud1Right)
        {
            x[1] += 0.1f;
            isActive[1] = true;
        }
        if (cloud1Left)
        {
            x[1] -= 0.1f;
            isActive[1] = true;
        }
        if (cloud2Right)
        {
            x[2] += 0.1f;
            isActive[2] = true;
        }
        if (cloud2Left)
        {
            x[2] -= 0.1f;
            isActive[2] = true;
        }
        if (cloud3Right)
        {
            x[3] += 0.1f;
            isActive[3] = true;
        }
        if (cloud3Left)
        {
            x[3] -= 0.1f;
            isActive[3] = true;
        }
        if (cloud4Right)
        {
            x[4] += 0.1f;
            isActive[4] = true;
        }
        if (cloud4Left)
        {
            x[4] -= 0.1f;
            isActive[4] = true;
        }
        if (cloud5Right)
        {
            x[5] += 0.1f;
            isActive[5] = true;
        }
        if (cloud5Left)
        {
            x[5] -= 0.1f;
            isActive[5] = true;
        }
        // Below a score of 3, the computed positions are discarded because the arrays are refilled
        // from the transforms each frame, so the clouds stay where they are.
        if (TheStack.scoreCount >= 3)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                cloud[i].transform.localPosition = new Vector3(x[i], y[i], z[i]);
            }
        }
    }
}
