/*
 * Polls the device's network reachability every frame and publishes it in the static networkReady
 * flag, which Leaderboard reads before trying to sign in.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternetAccess : MonoBehaviour
{
    public Text errorText;
    public static bool networkReady;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
     checkInternet();   
    }

    public static void checkInternet()
    {
        
       if(Application.internetReachability == NetworkReachability.NotReachable)
       {
           networkReady = false;
           Debug.Log("Error. Check internet connection!");
       }
       else
       {
           networkReady = true;
       }
    }
}
