/*
 * Event handler that deactivates this GameObject together with all its children.
 */
using UnityEngine;

public class UserCommend : MonoBehaviour
{
    public void Event_CommendHide()
    {
        gameObject.SetActiveRecursively( false );
    }
}
