/*
 * Spawns SlideBlock objects from this position. Start pre-places ten blocks along direction,
 * spaced as if they had been spawned earlier. After startDelay runs out, FixedUpdate instantiates
 * one new block at the spawner every frequency units, and every block receives this spawner's
 * life.
 */
using System;

using UnityEngine;


[Serializable]
public class BlockSpawn :
  MonoBehaviour
{
    public BlockSpawn()
    {
        this.spawnTime = 100;
        this.life = 100;
    }

    public virtual void Start()
    {
        // Overrides the constructor default with frequency before the placement loop uses it for
        // spacing.
        this.spawnTime = this.frequency;
        for (int i = 0; i < 10; i++)
        {
            GameObject go = null;
            // Offset = direction * (i + startDelay*0.05) * frequency*0.1. Example: direction
            // (1,0), frequency 100, startDelay 0 gives blocks at x offsets 0, 10, ... 90.
            go = (GameObject) UnityEngine.Object.Instantiate(this.block, this.transform.position + new Vector3(this.direction.x * (i + this.startDelay * 0.05f) * this.spawnTime * 0.1f, this.direction.y * (i + this.startDelay * 0.05f) * this.spawnTime * 0.1f, 0), Quaternion.identity);
            ((SlideBlock) go.GetComponent(typeof(SlideBlock))).life = this.life;
        }
    }

    public virtual void FixedUpdate()
    {
        // The spawn countdown stays frozen until startDelay has reached 0.
        this.startDelay = Mathf.Max((float) 0, this.startDelay - ControlScript.fixedDelta);
        if (this.startDelay == 0)
        {
            this.spawnTime = Mathf.Max((float) 0, this.spawnTime - ControlScript.fixedDelta);
            if (this.spawnTime == 0)
            {
                GameObject go = null;
                go = (GameObject) UnityEngine.Object.Instantiate(this.block, this.transform.position, Quaternion.identity);
                ((SlideBlock) go.GetComponent(typeof(SlideBlock))).life = this.life;
                this.spawnTime = this.frequency;
            }
        }
    }

    public virtual void Main()
    {
    }

    public GameObject block;

    public float frequency;

    private float spawnTime;

    public float startDelay;

    public float life;

    public Vector2 direction;
}
