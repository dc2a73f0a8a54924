/*
 * Sets the colours of the two assigned materials, to black and gray on Awake; every renderer that
 * shares a material changes with it.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    public Material cerceveMat;
    public Material zeminMat;

    public static PlatformController instance;

    private void Awake()
    {
        instance = this;
        ChangeColors(Color.black, Color.gray);
    }

    public void ChangeColors(Color cerceveColor , Color zeminColor)
    {
        cerceveMat.color = cerceveColor;
        zeminMat.color = zeminColor;
    }
}
