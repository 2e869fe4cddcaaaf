/*
 * Scrolls each listed transform along x and y by speed times ControlScript.delta every frame,
 * wrapping it with a modulo so it loops. Main must allocate scrollPos before Start records each
 * transform's starting local position into it.
 */
using UnityEngine;

[System.Serializable]
public class ScrollSprites : MonoBehaviour
{
    public Transform[] scrolls;
    private Vector2[] scrollPos;
    public Vector2 speed;
    public Vector2 limit;
    public void Start()
    {
        for (int i = 0; i < scrolls.Length; i++) {
            scrollPos[i] = new Vector2(scrolls[i].localPosition.x,scrolls[i].localPosition.y);
        }
    }

    public void Update()
    {
        for (int i = 0; i < scrolls.Length; i++) {
            if (speed.x != 0 && !(limit.x<=0))
            {
                // The wrap point is the start plus limit in the direction of travel, applied to
                // the absolute position. With start 0, limit 10 and speed 2, x loops through
                // 0..10; with start 5 the modulus becomes 15. A zero or negative limit skips the
                // axis.
                var x = (scrolls[i].localPosition.x + speed.x * ControlScript.delta) % (scrollPos[i].x + limit.x * Mathf.Sign(speed.x));
                var posX = scrolls[i].localPosition;
                posX.x = x;
                scrolls[i].localPosition = posX;
            }
            if (speed.y != 0 && !(limit.y<=0)) {
                var y = (scrolls[i].localPosition.y + speed.y * ControlScript.delta) % (scrollPos[i].y + limit.y * Mathf.Sign(speed.y));
                var posY = scrolls[i].localPosition;
                posY.y = y;
                scrolls[i].localPosition = posY;
            }
        }
    }

    public void Main() {
        scrollPos = new Vector2[scrolls.Length];
    }
}
