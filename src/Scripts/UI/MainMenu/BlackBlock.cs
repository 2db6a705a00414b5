/*
 * On Awake, makes this camera cover the full screen at one depth below the main camera, so it
 * draws first.
 */
using UnityEngine;

public class BlackBlock : Singleton<BlackBlock>
{
    protected override void Awake()
    {
        base.Awake();
        GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
        GetComponent<Camera>().depth = Camera.main.depth - 1;
    }
}
