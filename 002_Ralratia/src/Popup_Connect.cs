/*
 * Connection-wait popup: SetPopup writes the message and zeroes the angle, then each frame Update
 * lowers the angle by 15 degrees and sets it as the icon's z rotation.
 */
using UnityEngine;

public class Popup_Connect : MonoBehaviour
{
    public GameObject Icon;
    public SpriteText Body;
    public int _Dgree = 0;
    private bool timeout;

    void OnDestroy()
    {
    }

    public void SetPopup(string body)
    {
        Body.Text = body;
        timeout = false;
        _Dgree = 0;
    }

    private void Update()
    {
        _Dgree -= 15;
        Icon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _Dgree));
    }

    public void TimeOut()
    {
    }
}
