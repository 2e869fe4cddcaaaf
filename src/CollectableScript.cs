/*
 * Drives one collectable ingredient: it grows in from zero scale and bobs until a trigger contact
 * from layer 8 claims it, then flies to the transform in ControlScript.staticIngredients for its
 * ingredientIndex. OnTriggerEnter2D sets done and writes the collection into ControlScript's
 * shared arrays and flags. Update then switches from bobbing to a lerp toward that target. After
 * arrival it alternates the target's and its parent's sprites for a flash countdown. It
 * deactivates this object and the detached particle once the particle has finished.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectableScript : MonoBehaviour
{
    /// <summary>
    /// Child that carries the SpriteRenderer; it is scaled, bobbed and faded while the root
    /// transform does the flight.
    /// </summary>
    public Transform rend;
    private bool done;
    private float offset;
    public int ingredientIndex;
    /// <summary>
    /// Refreshed every frame until done, so the flight starts from wherever the pickup was when it
    /// was claimed.
    /// </summary>
    private Vector3 startPos;
    /// <summary>
    /// Flight progress from 0 to 1, advanced by 0.005 * delta per frame; with delta 10 the flight
    /// takes 20 frames.
    /// </summary>
    private float lerpValue;
    /// <summary>
    /// Flash countdown after arrival, reduced by delta; the sprite swapping stops once it reaches 0
    /// or below.
    /// </summary>
    private float flashTime = 1000;
    public ParticleSystem particle;
    private AudioSource revealSnd;
    public ParticleSystem revealParticles;

    public virtual void Start()
    {
        if ((AudioSource) GetComponent(typeof(AudioSource)))
        	revealSnd = (AudioSource) GetComponent(typeof(AudioSource));
        if (revealParticles)
            revealParticles.Play();
        // A zero x scale means the pickup grows in from nothing, which is when the reveal sound
        // plays.
        if (rend.localScale.x == 0)
            revealSnd.Play();
        // An ingredient collected before is shown at half alpha; OnTriggerEnter2D restores alpha 1
        // when it is taken again.
        if (ControlScript.collectedIngredients[ingredientIndex])
        {
            var alpha = (float) 0.5;
            var color = ((SpriteRenderer) rend.GetComponent(typeof(SpriteRenderer))).color;
            color.a = alpha;
            ((SpriteRenderer) rend.GetComponent(typeof(SpriteRenderer))).color = color;
        }
    }

    public virtual void Update()
    {
        // Each axis grows by 0.01 * delta and clamps at 1, so with delta 20 it reaches 1 after
        // five frames. localScale is a struct, so each change goes through a copy.
        var newScaleX = Mathf.Min((float) 1, rend.localScale.x + 0.01f * ControlScript.delta);
        var scaleX = rend.localScale;
        scaleX.x = newScaleX;
        rend.localScale = scaleX;
        var newScaleY = Mathf.Min((float) 1, rend.localScale.y + 0.01f * ControlScript.delta);
        var scaleY = rend.localScale;
        scaleY.y = newScaleY;
        rend.localScale = scaleY;
        if (!done)
        {
            // Bob stays within -0.1 to 0.1 and moves only the child, leaving the root free for the
            // flight.
            var bobY = Mathf.Sin(Time.time + offset) * 0.1f;
            var position = rend.localPosition;
            position.y = bobY;
            rend.localPosition = position;
            startPos = transform.position;
        }
        else
        {
            var restY = 0;
            var position = rend.localPosition;
            position.y = restY;
            rend.localPosition = position;
            lerpValue = Mathf.Min((float) 1, lerpValue + 0.005f * ControlScript.delta);
            transform.position = Vector3.Lerp(startPos, ControlScript.staticIngredients[ingredientIndex].position, lerpValue);
            // The exact comparison holds because Mathf.Min returns exactly 1 once the sum passes
            // it.
            if (lerpValue == 1)
            {
                ((SpriteRenderer) rend.GetComponent(typeof(SpriteRenderer))).enabled = false;
                var alpha = 1;
                var color = ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].GetComponent(typeof(SpriteRenderer))).color;
                color.a = alpha;
                ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].GetComponent(typeof(SpriteRenderer))).color = color;
                // During the countdown the two sprites swap on the sign of sin(flashTime * 0.03),
                // about one cycle per 209 delta units. After it the target stays shown.
                if (flashTime <= 0)
                {
                    ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].parent.GetComponent(typeof(SpriteRenderer))).enabled = false;
                    ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].GetComponent(typeof(SpriteRenderer))).enabled = true;
                    if (!particle.IsAlive())
                    {
                        gameObject.SetActive(false);
                        particle.gameObject.SetActive(false);
                    }
                }
                else
                {
                    flashTime -= ControlScript.delta;
                    ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].parent.GetComponent(typeof(SpriteRenderer))).enabled = Mathf.Sin(flashTime * 0.03f) > 0;
                    ((SpriteRenderer) ControlScript.staticIngredients[ingredientIndex].GetComponent(typeof(SpriteRenderer))).enabled = Mathf.Sin(flashTime * 0.03f) <= 0;
                }
            }
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        // Both done and the disabled BoxCollider2D keep the pickup from being counted twice.
        if (!done && trig.gameObject.layer == 8)
        {
            done = true;
            gameObject.layer = 26;
            ((BoxCollider2D) GetComponent(typeof(BoxCollider2D))).enabled = false;
            ControlScript.hudShowTime = 3000;
            if (ConstantScript.mirrorMode)
                particle.gameObject.layer = 0;
            // Unparenting keeps the effect where the pickup was taken and lets it outlive this
            // object's deactivation.
            particle.transform.parent = null;
            particle.Play();
            ((AudioSource) particle.GetComponent(typeof(AudioSource))).Play();
            ((AudioSource) particle.GetComponent(typeof(AudioSource))).pitch = Time.timeScale;
            ControlScript.collectedIngredients[ingredientIndex] = true;
            // allIngredientsDone is recomputed only on levels not flagged in finalIngredients. It
            // is true when every entry of that level's ingredients array is truthy.
            if (!ConstantScript.finalIngredients[ControlScript.levelIndex])
            {
                var allDone = true;
                var index = 0;
                var ingredients = ConstantScript.levelIngredients[ControlScript.levelIndex].ingredients;
                var count = ingredients.Length;
                for (; index < count; index++)
                {
                    if (!ingredients[index])
                        allDone = false;
                }
                ControlScript.allIngredientsDone = allDone;
            }
            var alpha = 1;
            var color = ((SpriteRenderer) rend.GetComponent(typeof(SpriteRenderer))).color;
            color.a = alpha;
            ((SpriteRenderer) rend.GetComponent(typeof(SpriteRenderer))).color = color;
            // Stays true only if every slot of collectedIngredients is set.
            ControlScript.allIngredients = true;
            var collectedIndex = 0;
            var collected = ControlScript.collectedIngredients;
            var collectedCount = collected.Length;
            for (; collectedIndex < collectedCount; collectedIndex++)
            {
                if (!collected[collectedIndex])
                    ControlScript.allIngredients = false;
            }
        }
    }

    public virtual void Main()
    {
        // With int arguments Random.Range excludes the maximum, so the bob phase is a whole number
        // from 0 to 99.
        offset = UnityEngine.Random.Range(0, 100);
    }
}
