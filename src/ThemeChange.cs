/*
 * Holds one static theme number, zero at start, which persists across scene loads.
 */
using UnityEngine;

public class ThemeChange : MonoBehaviour
{
    public static int themeChoose;
}
