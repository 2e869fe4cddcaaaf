/*
 * Cycles a SpriteRenderer through the sprites array. Start can pick a random first frame. Each
 * Update adds speed-scaled time to an accumulator, and when the accumulator reaches 1 the index
 * moves one frame in the direction of spriteSpeed's sign. At either end the index wraps when
 * loopSprite is set and otherwise stays on the frame reached. Other scripts read and reset
 * spriteIndex directly to restart the cycle.
 */
using System;

using UnityEngine;


[Serializable]
public class AnimateSprite :
  MonoBehaviour
{
    public AnimateSprite()
    {
        this.spriteSpeed = 1;
        this.loopSprite = true;
    }

    public virtual void Start()
    {
        // The upper bound Length - 0.01 keeps the floored result below Length; with 4 sprites,
        // Range(0, 3.99) floors to 0..3.
        if (this.randomSprite)
        {
            ((SpriteRenderer) this.GetComponent(typeof(SpriteRenderer))).sprite = sprites[this.spriteIndex = Mathf.FloorToInt((float) UnityEngine.Random.Range((float) 0, (float) sprites.Length - 0.01f))];
        }
    }

    public virtual void Update()
    {
        // With ignoreDelta the step is a fixed 1, or 6 when vsyncOn, instead of
        // ControlScript.frameDelta. Example: spriteSpeed 10 with a step of 1 adds 0.1 per Update,
        // so the frame changes every 10 updates.
        this.spriteSwitch += (float) (this.ignoreDelta ? (!ConstantScript.vsyncOn ? 1 : 6) : ControlScript.frameDelta) * Mathf.Abs(this.spriteSpeed) * 0.01f;
        if (!(this.spriteSwitch < 1))
        {
            // The end is reached when moving forward on the last index or moving backward on index
            // 0.
            if (this.spriteIndex >= (float) sprites.Length - 1 && this.spriteSpeed > 0 || this.spriteIndex == 0 && !(this.spriteSpeed >= 0))
            {
                if (this.loopSprite)
                {
                    // Looping jumps to the opposite end; the non-looping branch pins the index to
                    // the end it arrived at.
                    this.spriteIndex = this.spriteSpeed <= 0 ? sprites.Length - 1 : 0;
                }
                else
                {
                    this.spriteIndex = this.spriteSpeed <= 0 ? 0 : sprites.Length - 1;
                }
            }
            else
            {
                this.spriteIndex += (int) Mathf.Sign(this.spriteSpeed);
            }

            // Any overshoot above 1 is discarded rather than carried into the next frame.
            this.spriteSwitch = 0;
        }

        // While the renderer is off screen the index still advances, but the sprite is not
        // reassigned.
        if (this.renderer.isVisible)
        {
            ((SpriteRenderer) this.GetComponent(typeof(SpriteRenderer))).sprite = sprites[spriteIndex];
        }
    }

    public virtual void Main()
    {
    }

    public Sprite[] sprites;

    public int spriteIndex;

    private float spriteSwitch;

    public float spriteSpeed;

    public bool loopSprite;

    public bool randomSprite;

    public bool ignoreDelta;
}
