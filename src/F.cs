/*
 * Scales a 0–1 viewport position to screen pixels; for example, (0.5, 0.25) on a 1920×1080 screen
 * gives (960, 270).
 */
using System;
using UnityEngine;

[Serializable]
public class F : MonoBehaviour
{
    public static Vector2 NormalViewPos(Vector2 pos)
    {
        var vector = new Vector2();
        vector = new Vector2(pos.x*Screen.width, pos.y*Screen.height);
        return vector;
    }

    public virtual void Main()
    {
    }
}
