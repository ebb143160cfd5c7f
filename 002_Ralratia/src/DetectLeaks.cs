/*
 * Component with an empty OnGUI callback, so it draws nothing and holds no state.
 */
using UnityEngine;

public class DetectLeaks : MonoBehaviour
{
    void OnGUI()
    {
    }
}
