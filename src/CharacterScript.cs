/*
 * Runs a side-scrolling character whose movement, look and sound depend on four stacked material
 * levels: burn (0 to 3, then on fire), water (0 to 3), butter (soaked or not) and syrup (0 to 4).
 * FixedUpdate reads input, checks box overlaps against the liquid collider lists in ControlScript,
 * advances the timers that raise or lower those levels, probes ground and walls with overlap
 * strips, and applies run, jump, wall-jump, carry and flow forces. The trigger and collision
 * callbacks only set flags, levels, timers and contact data, which the next FixedUpdate and Update
 * read. Update turns that shared state into the sprite frame, tint, tilt, flame, dust, particles,
 * glow and looping sounds each frame. Die runs its effects once, guarded by dead, and resets every
 * level. Main fills boxCol, which the FixedUpdate overlap tests need, and unparents the helper
 * objects that OnDestroy later destroys.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterScript : MonoBehaviour
{
    /// <summary>
    /// Copied from ControlScript at the top of every Update; sprite timing, breathing decay, flame
    /// growth and glow fades in Update all scale by it.
    /// </summary>
    private float delta;

    /// <summary>
    /// Also copied each Update from ControlScript; it sets the per-frame share of the colour, flame
    /// and scale lerps.
    /// </summary>
    private float frameDelta;

    /// <summary>
    /// Written only at the top of FixedUpdate, but Update also reads it to ramp the fire sound, so
    /// Update uses the step size of the latest physics step.
    /// </summary>
    private float fixedDelta;

    /// <summary>
    /// Base frame sets: spriteLength comes only from idleSprites, walkSprites, jumpSprites or
    /// angelSprites, and the same spriteIndex then indexes the matching run, side-jump, burn,
    /// water, butter and syrup arrays, so each variant needs at least as many entries as its base
    /// set.
    /// </summary>
    public Sprite[] idleSprites;

    public Sprite[] walkSprites;

    public Sprite[] runSprites;

    public Sprite[] jumpSprites;

    public Sprite[] jumpSideSprites;

    /// <summary>
    /// The Burn1 to Burn3 sets are shown for burnState 1 to 3 and outrank every water set in
    /// Update's selection.
    /// </summary>
    public Sprite[] idleSpritesBurn1;

    public Sprite[] walkSpritesBurn1;

    public Sprite[] runSpritesBurn1;

    public Sprite[] jumpSpritesBurn1;

    public Sprite[] jumpSideSpritesBurn1;

    public Sprite[] idleSpritesBurn2;

    public Sprite[] walkSpritesBurn2;

    public Sprite[] runSpritesBurn2;

    public Sprite[] jumpSpritesBurn2;

    public Sprite[] jumpSideSpritesBurn2;

    public Sprite[] idleSpritesBurn3;

    public Sprite[] walkSpritesBurn3;

    public Sprite[] runSpritesBurn3;

    public Sprite[] jumpSpritesBurn3;

    public Sprite[] jumpSideSpritesBurn3;

    /// <summary>
    /// The Water1 to Water3 sets follow waterState 1 to 3 and are used only while burnState is 0.
    /// </summary>
    public Sprite[] idleSpritesWater1;

    public Sprite[] walkSpritesWater1;

    public Sprite[] runSpritesWater1;

    public Sprite[] jumpSpritesWater1;

    public Sprite[] jumpSideSpritesWater1;

    public Sprite[] idleSpritesWater2;

    public Sprite[] walkSpritesWater2;

    public Sprite[] runSpritesWater2;

    public Sprite[] jumpSpritesWater2;

    public Sprite[] jumpSideSpritesWater2;

    public Sprite[] idleSpritesWater3;

    public Sprite[] walkSpritesWater3;

    public Sprite[] runSpritesWater3;

    public Sprite[] jumpSpritesWater3;

    public Sprite[] jumpSideSpritesWater3;

    /// <summary>
    /// Butter sets replace the plain ones whenever butterSoaked is set and both burnState and
    /// waterState are 0, even if syrupState is above 0.
    /// </summary>
    public Sprite[] idleSpritesButter;

    public Sprite[] walkSpritesButter;

    public Sprite[] runSpritesButter;

    public Sprite[] jumpSpritesButter;

    public Sprite[] jumpSideSpritesButter;

    /// <summary>
    /// Syrup1 to Syrup4 follow syrupState; from level 2 the frame index stops advancing, so levels
    /// 2 to 4 show one frozen pose.
    /// </summary>
    public Sprite[] idleSpritesSyrup1;

    public Sprite[] walkSpritesSyrup1;

    public Sprite[] runSpritesSyrup1;

    public Sprite[] jumpSpritesSyrup1;

    public Sprite[] jumpSideSpritesSyrup1;

    public Sprite[] idleSpritesSyrup2;

    public Sprite[] walkSpritesSyrup2;

    public Sprite[] runSpritesSyrup2;

    public Sprite[] jumpSpritesSyrup2;

    public Sprite[] jumpSideSpritesSyrup2;

    public Sprite[] idleSpritesSyrup3;

    public Sprite[] walkSpritesSyrup3;

    public Sprite[] runSpritesSyrup3;

    public Sprite[] jumpSpritesSyrup3;

    public Sprite[] jumpSideSpritesSyrup3;

    public Sprite[] idleSpritesSyrup4;

    public Sprite[] walkSpritesSyrup4;

    public Sprite[] runSpritesSyrup4;

    public Sprite[] jumpSpritesSyrup4;

    public Sprite[] jumpSideSpritesSyrup4;

    /// <summary>
    /// Update indexes this with RoundToInt(2 * (1 + sin)), which runs from 0 to 4, so it needs at
    /// least five frames.
    /// </summary>
    public Sprite[] angelSprites;

    /// <summary>
    /// Assigned after every other sprite choice in Update, so once crushDeath is set this frame
    /// wins over all state sets.
    /// </summary>
    public Sprite crushSprite;

    private int spriteIndex;

    /// <summary>
    /// Accumulates scaled time; each time it reaches 1 the frame index steps once and it restarts
    /// from 0.
    /// </summary>
    private float spriteSwitch;

    /// <summary>
    /// Signed: a negative speed plays frames backwards. Update overwrites it every frame from
    /// input, breathSpeed or fixed values, so any serialized value lasts only until the first
    /// Update.
    /// </summary>
    public float spriteSpeed = 1;

    /// <summary>
    /// 0 is idle, 1 is moving on the ground, 2 is airborne and does not loop, 3 is the angel death
    /// frames; spriteLength is chosen from this code.
    /// </summary>
    public int spriteState = 0;

    private int spriteLength;

    /// <summary>
    /// Recomputed every Update; only state 2 clears it, so the airborne frames stop on their last
    /// frame instead of wrapping.
    /// </summary>
    private bool loopSprite;

    /// <summary>
    /// Upward force applied each physics step while Jump is held; it starts at 100 times jumpHeight
    /// (75 times in syrup with waterState 0) and drops by 25 per unit of fixedDelta.
    /// </summary>
    [NonSerialized]
    public float jumpTimer;

    /// <summary>
    /// Works like jumpTimer but for the hold after a wall jump; releasing Jump zeroes it.
    /// </summary>
    [NonSerialized]
    public float wallJumpTimer;

    [NonSerialized]
    public bool grounded;

    /// <summary>
    /// grounded from the previous physics step; a landing is grounded now and not before, and the
    /// crusher test accepts either of the two.
    /// </summary>
    [NonSerialized]
    public bool wasGrounded;

    /// <summary>
    /// Whatever collider the ground probe found below the feet this step, or null; its rigidbody
    /// supplies the carry velocity.
    /// </summary>
    private Collider2D groundCol;

    public LayerMask groundMask;

    /// <summary>
    /// Grace window after leaving the ground: it is set to 10 while grounded with no jump force
    /// left and counts down in the air, letting a jump start shortly after walking off a ledge.
    /// </summary>
    private float leaveGroundTimer;

    public SpriteRenderer rend;

    public SpriteRenderer rendAdd;

    public float runSpeed = 20;

    /// <summary>
    /// Base speed saved in Start; FixedUpdate rebuilds runSpeed from it every step, so changes made
    /// directly to runSpeed are overwritten.
    /// </summary>
    [NonSerialized]
    public float initialRunSpeed;

    [NonSerialized]
    public bool sprint;

    /// <summary>
    /// Sprint intent in toggle mode: a press of Sprint flips it, and sprint follows it only while
    /// there is horizontal input.
    /// </summary>
    private bool wantsToSprint;

    private bool canJump;

    /// <summary>
    /// Set when Jump is released in the air with no jump force left; a wall jump consumes it.
    /// </summary>
    private bool canWallJump;

    /// <summary>
    /// Forces a release of Jump between two wall jumps, so holding the button against a wall fires
    /// at most once.
    /// </summary>
    private bool wallJumpReleased;

    /// <summary>
    /// Jumps used since the last landing; it is incremented when Jump is released after being held
    /// and reset to 0 on the ground.
    /// </summary>
    private int jumps;

    /// <summary>
    /// Jumping needs maxJumps above 0; with 1 or less, walking off a ledge counts as the one jump,
    /// so only the grace window allows a jump in the air.
    /// </summary>
    public int maxJumps = 1;

    public float jumpHeight = 4;

    private bool jumped;

    /// <summary>
    /// Set from thin overlap strips just outside each side of the body; both are forced false from
    /// syrupState 2 and after death.
    /// </summary>
    private bool wallTouchRight;

    private bool wallTouchLeft;

    private bool wasWallTouch;

    private int punchDir = 1;

    private float punchTimer;

    private BoxCollider2D boxCol;

    private PolygonCollider2D polyCol;

    /// <summary>
    /// Velocity of the rigidbody under the feet, or zero; FixedUpdate subtracts its x part from the
    /// run target.
    /// </summary>
    private Vector2 otherVel;

    /// <summary>
    /// trainCol, trackCol and trainColPos are filled by OnCollisionEnter2D and read and cleared by
    /// the next FixedUpdate, so each contact is judged once.
    /// </summary>
    private bool trainCol;

    private bool trackCol;

    private float trainColPos;

    [NonSerialized]
    public bool dead;

    [NonSerialized]
    public bool toasting;

    /// <summary>
    /// Computed in both Update and FixedUpdate; the FixedUpdate copy is also forced to 0 after
    /// death, the Update copy is not.
    /// </summary>
    private float horInput;

    /// <summary>
    /// Set by any trigger on layer 14, while inSyrup needs the "syrup" tag as well; drag, gravity,
    /// jump height and wall-jump force read syrup, and the soaking timer reads inSyrup.
    /// </summary>
    private bool syrup;

    /// <summary>
    /// Lowers ground grip in the run and brake forces; FixedUpdate forces it back to true every
    /// step while butterSoaked is set.
    /// </summary>
    private bool butter;

    private bool water;

    public Transform gun;

    /// <summary>
    /// Idle animation speed: it decays by 5e-05 per delta toward a floor picked from the burn or
    /// water level, and movement raises it, so the idle loop breathes faster just after running.
    /// </summary>
    private float breathSpeed = 0.5f;

    /// <summary>
    /// True while inside a heat trigger; burnTime grows only while it holds, and endBurnTimer ends
    /// it shortly after leaving.
    /// </summary>
    private bool burning;

    private GameObject burnObj;

    private float burnTime;

    [NonSerialized]
    public int burnState;

    /// <summary>
    /// A value of -1 means inside a heat trigger, so no countdown runs; leaving sets 2, and
    /// reaching exactly 0 clears burning. Its starting value 0 therefore keeps burning off until a
    /// trigger sets -1.
    /// </summary>
    private float endBurnTimer;

    [NonSerialized]
    public bool onFire;

    public Transform flame;

    /// <summary>
    /// Smoothed flame offset from the body, following clamped velocity so the flame trails the
    /// motion.
    /// </summary>
    private Vector3 flamePos = new Vector3((float)0, (float)0, -0.2f);

    public AnimateSprite flameChild;

    /// <summary>
    /// flameScale grows to 1 while on fire and shrinks afterwards; flameScaleExtra is a 0.2 burst
    /// set on ignition that decays by 0.01 per delta and enlarges the flame meanwhile.
    /// </summary>
    private float flameScale;

    private float flameScaleExtra;

    private float fireTime;

    private float waterTime;

    /// <summary>
    /// Wetness level 0 to 3; another full soak at 3 kills through Die(1), and each burn step lowers
    /// it by one.
    /// </summary>
    [NonSerialized]
    public int waterState;

    [NonSerialized]
    public bool butterSoaked;

    private float butterTime;

    private bool inButter;

    /// <summary>
    /// Syrup level 0 to 4: 1 is coated, 2 to 4 are hardened, freeze the pose, block walking on the
    /// ground and make spikes and crushers bounce off.
    /// </summary>
    [NonSerialized]
    public int syrupState;

    private float syrupTime;

    private bool inSyrup;

    /// <summary>
    /// Counts landings while hardened; three cracks break one syrup level, and the count also picks
    /// the crack overlay frame.
    /// </summary>
    [NonSerialized]
    public int syrupCrack;

    public Transform syrupCrackObj;

    public Sprite[] syrupCrackSprites;

    public GameObject stepDust0;

    public GameObject stepDust1;

    public Color stepDustColor = Color.white;

    public Color stepDustBurnColor = Color.white;

    public Color stepDustWaterColor = Color.white;

    public Color stepDustButterColor = Color.white;

    public Color stepDustSyrupColor = Color.white;

    /// <summary>
    /// Chosen every Update: burnState 3 gives the burn colour, otherwise water, then butter, then
    /// syrup, then the plain colour.
    /// </summary>
    private Color dustColor;

    public SpriteRenderer landDust;

    public GameObject wallSlideDust0;

    public GameObject wallSlideDust1;

    public SpriteRenderer wallJumpDust;

    public ParticleSystem steamParticles;

    public ParticleSystem steamParticles2;

    public ParticleSystem burnParticles;

    public ParticleSystem smokeParticles;

    public ParticleSystem dustParticles;

    public ParticleSystem toastParticles;

    public ParticleSystem waterParticles;

    public ParticleSystem butterParticles;

    public ParticleSystem syrupParticles;

    public ParticleSystem syrupDustParticles;

    public ParticleSystem syrupBurnParticles;

    public ParticleSystem syrupSmokeParticles;

    public ParticleSystem syrupBreakParticles;

    public ParticleSystem bubbles;

    public ParticleSystem waterBubbles;

    public ParticleSystem butterBubbles;

    public ParticleSystem syrupBubbles;

    /// <summary>
    /// The butter trigger currently touched; FixedUpdate compares it with butterObjExisted to see
    /// when that object is gone and clears the butter flags.
    /// </summary>
    private GameObject butterObj;

    private bool butterObjExisted;

    /// <summary>
    /// Set when a butter-soaked character enters a layer 19 trigger; Update squashes the sprite
    /// against it and FixedUpdate pushes the body away from it.
    /// </summary>
    private Transform butterGate;

    private Transform cam;

    public AudioSource stepSnd;

    public AudioSource landSnd;

    public AudioSource jumpSnd;

    public AudioSource wallSlideSnd;

    public AudioClip stepClip;

    public AudioClip sprintStepClip;

    public AudioClip wetStepClip;

    public AudioClip wetSprintStepClip;

    public AudioClip toastStepClip;

    public AudioClip toastSprintStepClip;

    public AudioClip landClip;

    public AudioClip landWetClip;

    public AudioClip landToastClip;

    public AudioClip landSyrupClip;

    public AudioClip wallLandClip;

    public AudioClip wallLandWetClip;

    public AudioClip wallLandToastClip;

    public AudioClip jumpClip;

    public AudioClip jumpWetClip;

    public AudioClip jumpToastClip;

    public AudioClip wallSlideClip;

    public AudioClip wallSlideWetClip;

    public AudioClip wallSlideToastClip;

    public AudioSource splashSnd;

    public AudioSource leaveWaterSnd;

    public AudioSource swimSnd;

    public AudioSource butterGateSnd;

    public AudioClip butterGateEnterClip;

    public AudioClip butterGateExitClip;

    public AudioSource fireSnd;

    public AudioClip fireClip;

    public AudioClip fireSteamClip;

    public AudioSource stateSnd;

    public AudioClip burnUpClip;

    public AudioClip onFireClip;

    public AudioClip burnSteamClip;

    public AudioClip burnSyrupClip;

    public AudioClip burnSyrupMaxClip;

    public AudioClip waterSoakClip;

    public AudioClip soggyClip;

    public AudioSource soakSnd;

    public AudioClip butterSoakClip;

    public AudioClip syrupSoakClip;

    public AudioClip syrupBreakClip;

    public AudioClip syrupBreakMaxClip;

    public AudioClip stabClip;

    public AudioClip stabToastClip;

    public AudioClip stabWetClip;

    public AudioClip angelFlapClip;

    public AudioClip fallClip;

    public AudioClip sliceClip;

    public AudioClip sliceWetClip;

    public Transform ashes;

    public Transform soggy;

    public Transform slices;

    [NonSerialized]
    public Transform stabber;

    /// <summary>
    /// Spike immunity after a bounce off a hazard: set to 10 and counted down each physics step,
    /// and hits count only at 0.
    /// </summary>
    private float noSpikeTimer;

    /// <summary>
    /// Set only by Die(3); from then on Update shows the angel frames and FixedUpdate replaces
    /// physics with a hovering motion.
    /// </summary>
    private bool angelDeath;

    [NonSerialized]
    public bool crushDeath;

    public SpriteRenderer glowSprite;

    /// <summary>
    /// Raised by a "tree zone" trigger but cleared each Update unless the current burn and syrup
    /// levels allow it; while true the dark glow fades in.
    /// </summary>
    [NonSerialized]
    public bool inTree;

    /// <summary>
    /// Current pull from the water trigger; FixedUpdate adds flow times 15 times fixedDelta as
    /// force every step and clears it on leaving water.
    /// </summary>
    private Vector2 flow;

    /// <summary>
    /// Kept between collision callbacks: a layer 27 contact sets it only when the character can
    /// still be cut, and a layer 21 contact clears it, so the last such contact decides whether a
    /// hit slices or stabs.
    /// </summary>
    private bool sliceCol;

    /// <summary>
    /// Results of the box overlap tests against the liquid collider lists; if a list is null the
    /// previous result is kept.
    /// </summary>
    private bool overlapWater;

    private bool overlapSyrup;

    private bool overlapButter;

    /// <summary>
    /// While set, horizontal input is zero and Jump is ignored, like toasting or mixing.
    /// </summary>
    [NonSerialized]
    public bool idle;

    public virtual void Start()
    {
        // runSpeed is rebuilt from this base every physics step, doubling it while sprinting.
        initialRunSpeed = runSpeed;
        // With toggle walking and no auto walk the character starts in sprint mode, so the first
        // press of Sprint switches to walking.
        if (ConstantScript.toggleWalk && !ConstantScript.autoWalk)
            wantsToSprint = true;
    }

    public virtual void Update()
    {
        delta = ControlScript.delta;
        frameDelta = ControlScript.frameDelta;
        // Input is zeroed while toasting, mixing or idle, and its sign is flipped in mirror mode
        // so every later facing and force follows the flipped direction.
        horInput =
            ((!toasting && !ControlScript.mixing && !idle)
            ? Input.GetAxis("Horizontal")
            : (float)0)
            * ((!ConstantScript.mirrorMode)
            ? 1
            : -1);
        // In toggle mode Sprint flips the stored intent, which is dropped whenever there is no
        // input; otherwise sprint needs input and Sprint held when autoWalk is on, or Sprint not
        // held when autoWalk is off, so the button walks instead of runs.
        if (ConstantScript.toggleWalk)
        {
            if (Input.GetButtonDown("Sprint"))
                wantsToSprint = !wantsToSprint;
            sprint = wantsToSprint;
            if (horInput == 0)
                sprint = false;
        }
        else
            sprint = horInput != 0 && (Input.GetButton("Sprint") && ConstantScript.autoWalk || !Input.GetButton("Sprint") && !ConstantScript.autoWalk)
            ;
        // The floor is picked by level: burnState 1, 2 or 3 give 0.4, 0.5 or 0.7 (1 on fire); with
        // no burn, waterState 0 to 3 give 0.3, 0.2, 0.1 and 0.1 or 0.01 depending on the frame, so
        // breathSpeed only ever falls to the floor.
        breathSpeed = Mathf.Max(breathSpeed - 5e-05f * delta, burnState != 0
            ? (burnState != 1
                ? (burnState != 2
                    ? (burnState != 3
                        ? 0
                        : (!onFire ? 0.7f : 1)
                    )
                    : 0.5f)
                : 0.4f)
            : (waterState != 0
                ? (waterState != 1
                    ? (waterState != 2
                        ? (spriteIndex != 1 ? 0.1f : 0.01f)
                        : 0.1f
                    )
                    : 0.2f)
                : 0.3f));
        if (horInput != 0)
        {
            // Moving lifts breathing to at least 0.5 walking or 0.7 sprinting, times 1.1, 1.2 or
            // 1.4 for burn levels 1 to 3 (2 on fire); sprinting on fire gives 0.7 × 2 = 1.4.
            breathSpeed = Mathf.Max(breathSpeed, (!sprint ? 0.5f : 0.7f) * (burnState != 1
                ? (burnState != 2
                    ? (burnState != 3
                        ? 1
                        : (!onFire ? 1.4f : 2)
                    )
                    : 1.2f)
                : 1.1f));
            if (punchTimer == 0)
                punchDir = (int)Mathf.Sign(horInput);
            // Facing is the sign of the input in the x scale; from syrupState 2 the facing
            // freezes, and after death it is reset to 1.
            if (!ControlScript.paused)
                if (syrupState < 2 && !dead)
                    transform.localScale = new Vector3(Mathf.Sign(horInput), 1, 1);
                else if (dead)
                    transform.localScale = new Vector3(1, 1, 1);
            if (grounded)
            {
                if (spriteState != 1 && syrupState < 2)
                {
                    spriteState = 1;
                    spriteIndex = 0;
                }
                // Walk frame rate follows stick strength: half input walking gives 0.5 × 3 = 1.5,
                // full input sprinting gives 4.
                spriteSpeed = Mathf.Abs(horInput) * (!sprint ? 3 : 4);
            }
            else if (spriteState != 2 && syrupState < 2)
            {
                spriteState = 2;
                spriteIndex = 0;
                spriteSpeed = 1;
            }
        }
        else
        {
            // Without input the body turns back to x scale 1, so an idle character faces right
            // unless it is wall-sliding.
            if (syrupState < 2 && !ControlScript.paused)
                transform.localScale = new Vector3(1, 1, 1);
            if (grounded)
            {
                if (spriteState != 0 && syrupState < 2)
                {
                    spriteState = 0;
                    spriteIndex = 0;
                    spriteSpeed = breathSpeed;
                }
            }
            else if (spriteState != 2 && syrupState < 2)
            {
                spriteState = 2;
                spriteIndex = 0;
                spriteSpeed = 1;
            }
        }
        // While sliding on a wall that still allows a wall jump, facing is forced away from the
        // wall, overriding the input facing above.
        if (wallTouchLeft || wallTouchRight)
            if (!grounded && canWallJump && !dead)
                if (wallTouchLeft)
                    transform.localScale = new Vector3(1, 1, 1);
                else
                    transform.localScale = new Vector3(-1, 1, 1);
        if (spriteState == 0)
            spriteSpeed = breathSpeed;
        // From syrupState 2 the animation halts, and the frame change below is also skipped, so
        // the pose at hardening is kept.
        if (syrupState > 1)
            spriteSpeed = 0;
        if (angelDeath)
        {
            spriteState = 3;
            spriteSpeed = 0.5f;
        }
        // Length comes from the base set only; every variant array used with this state must have
        // at least this many frames.
        if (spriteState == 0)
            spriteLength = idleSprites.Length;
        else if (spriteState == 1)
            spriteLength = walkSprites.Length;
        else if (spriteState == 2)
            spriteLength = jumpSprites.Length;
        else if (spriteState == 3)
            spriteLength = angelSprites.Length;
        loopSprite = true;
        if (spriteState == 2)
            loopSprite = false;
        // Dividing by timeScale, kept away from zero by the 0.001 floor, keeps the frame rate in
        // real time: with speed 4 and delta 2 each call adds 0.08, so 13 calls pass 1, and at
        // timeScale 0.5 only 7.
        spriteSwitch += delta * Mathf.Abs(spriteSpeed) * 0.01f / Mathf.Max(0.001f, Time.timeScale);
        if (!(spriteSwitch < 1) && syrupState < 2)
        {
            // At either end looping states wrap to the other end, while the airborne state holds
            // its end frame; elsewhere the index steps by the sign of the speed.
            if (spriteIndex >= spriteLength - 1 && spriteSpeed > 0 || spriteIndex == 0 && !(spriteSpeed >= 0))
                if (loopSprite)
                    spriteIndex = spriteSpeed <= 0
                        ? spriteLength - 1
                        : 0;
                else
                    spriteIndex = spriteSpeed <= 0
                        ? 0
                        : spriteLength - 1;
            else
                spriteIndex = (int)(spriteIndex + Mathf.Sign(spriteSpeed));
            spriteSwitch = 0;
        }
        // Burn outranks water and both outrank butter and syrup: with burnState and waterState at
        // 0, butter wins over the plain set, which wins only when syrupState is 0.
        if (!ControlScript.paused)
            if (burnState == 0 && waterState == 0)
            {
                if (butterSoaked)
                {
                    // The side jump frame is used whenever there is input or the character is
                    // sliding on a wall it can still jump from; only a still, non-sliding airborne
                    // character shows the front jump frame.
                    if (spriteState == 0)
                        rend.sprite = idleSpritesButter[spriteIndex];
                    else if (spriteState == 1)
                        rend.sprite = !sprint
                            ? walkSpritesButter[spriteIndex]
                            : runSpritesButter[spriteIndex];
                    else if (spriteState == 2)
                        rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                            ? jumpSideSpritesButter[spriteIndex]
                            : jumpSpritesButter[spriteIndex];
                }
                else if (syrupState == 0)
                {
                    if (spriteState == 0)
                        rend.sprite = idleSprites[spriteIndex];
                    else if (spriteState == 1)
                        rend.sprite = !sprint
                            ? walkSprites[spriteIndex]
                            : runSprites[spriteIndex];
                    else if (spriteState == 2)
                        rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                            ? jumpSideSprites[spriteIndex]
                            : jumpSprites[spriteIndex];
                }
                else if (syrupState > 0)
                    if (syrupState == 1)
                    {
                        if (spriteState == 0)
                            rend.sprite = idleSpritesSyrup1[spriteIndex];
                        else if (spriteState == 1)
                            rend.sprite = !sprint
                                ? walkSpritesSyrup1[spriteIndex]
                                : runSpritesSyrup1[spriteIndex];
                        else if (spriteState == 2)
                            rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                                ? jumpSideSpritesSyrup1[spriteIndex]
                                : jumpSpritesSyrup1[spriteIndex];
                    }
                    else if (syrupState == 2)
                    {
                        // At a hardened level the walk or run choice is carried over from the
                        // current sprite: if it is the run frame of level 1 or 3 at this index,
                        // the level 2 run frame is used, so a character hardening mid-sprint stays
                        // in its running pose.
                        if (spriteState == 0)
                            rend.sprite = idleSpritesSyrup2[spriteIndex];
                        else if (spriteState == 1)
                            rend.sprite = !(rend.sprite == runSpritesSyrup1[spriteIndex] || rend.sprite == runSpritesSyrup3[spriteIndex])
                                ? walkSpritesSyrup2[spriteIndex]
                                : runSpritesSyrup2[spriteIndex];
                        else if (spriteState == 2)
                            rend.sprite = !(rend.sprite == jumpSpritesSyrup1[spriteIndex] || rend.sprite == jumpSpritesSyrup3[spriteIndex])
                                ? jumpSideSpritesSyrup2[spriteIndex]
                                : jumpSpritesSyrup2[spriteIndex];
                    }
                    else if (syrupState == 3)
                    {
                        if (spriteState == 0)
                            rend.sprite = idleSpritesSyrup3[spriteIndex];
                        else if (spriteState == 1)
                            rend.sprite = !(rend.sprite == runSpritesSyrup2[spriteIndex] || rend.sprite == runSpritesSyrup4[spriteIndex])
                                ? walkSpritesSyrup3[spriteIndex]
                                : runSpritesSyrup3[spriteIndex];
                        else if (spriteState == 2)
                            rend.sprite = !(rend.sprite == jumpSpritesSyrup2[spriteIndex] || rend.sprite == jumpSpritesSyrup4[spriteIndex])
                                ? jumpSideSpritesSyrup3[spriteIndex]
                                : jumpSpritesSyrup3[spriteIndex];
                    }
                    else if (syrupState == 4)
                    {
                        // Level 4 is reached only from level 3, so only that level's run and front
                        // jump frames are checked.
                        if (spriteState == 0)
                            rend.sprite = idleSpritesSyrup4[spriteIndex];
                        else if (spriteState == 1)
                            rend.sprite = !(rend.sprite == runSpritesSyrup3[spriteIndex])
                                ? walkSpritesSyrup4[spriteIndex]
                                : runSpritesSyrup4[spriteIndex];
                        else if (spriteState == 2)
                            rend.sprite = !(rend.sprite == jumpSpritesSyrup3[spriteIndex])
                                ? jumpSideSpritesSyrup4[spriteIndex]
                                : jumpSpritesSyrup4[spriteIndex];
                    }
            }
            else if (burnState == 1)
            {
                // Each burn set follows the same idle, walk or run, and jump rules as the plain
                // set; burn sets are reached only when burnState is above 0.
                if (spriteState == 0)
                    rend.sprite = idleSpritesBurn1[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesBurn1[spriteIndex]
                        : runSpritesBurn1[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesBurn1[spriteIndex]
                        : jumpSpritesBurn1[spriteIndex];
            }
            else if (burnState == 2)
            {
                if (spriteState == 0)
                    rend.sprite = idleSpritesBurn2[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesBurn2[spriteIndex]
                        : runSpritesBurn2[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesBurn2[spriteIndex]
                        : jumpSpritesBurn2[spriteIndex];
            }
            else if (burnState == 3)
            {
                if (spriteState == 0)
                    rend.sprite = idleSpritesBurn3[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesBurn3[spriteIndex]
                        : runSpritesBurn3[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesBurn3[spriteIndex]
                        : jumpSpritesBurn3[spriteIndex];
            }
            else if (waterState == 1)
            {
                if (spriteState == 0)
                    rend.sprite = idleSpritesWater1[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesWater1[spriteIndex]
                        : runSpritesWater1[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesWater1[spriteIndex]
                        : jumpSpritesWater1[spriteIndex];
            }
            else if (waterState == 2)
            {
                if (spriteState == 0)
                    rend.sprite = idleSpritesWater2[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesWater2[spriteIndex]
                        : runSpritesWater2[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesWater2[spriteIndex]
                        : jumpSpritesWater2[spriteIndex];
            }
            else if (waterState == 3)
            {
                if (spriteState == 0)
                    rend.sprite = idleSpritesWater3[spriteIndex];
                else if (spriteState == 1)
                    rend.sprite = !sprint
                        ? walkSpritesWater3[spriteIndex]
                        : runSpritesWater3[spriteIndex];
                else if (spriteState == 2)
                    rend.sprite = !(horInput == 0 && (!wallTouchLeft && !wallTouchRight || (grounded || !canWallJump)))
                        ? jumpSideSpritesWater3[spriteIndex]
                        : jumpSpritesWater3[spriteIndex];
            }
        if (!ControlScript.paused)
            if (!dead)
            {
                // A -10 degree lean is shown while sprinting or wall-sliding with a wall jump
                // available, and never once syrupState is 2 or more.
                var tilt = !((sprint || (wallTouchLeft || wallTouchRight) && (!grounded && canWallJump)) && syrupState < 2)
                    ? 0
                    : -10
                    ;
                var angles = rend.transform.localEulerAngles;
                angles.z = tilt;
                rend.transform.localEulerAngles = angles;
            }
            else if (stabber)
            {
                // After death from a stabbing object the sprite is turned to that object's
                // rotation plus 180 degrees.
                var stabAngle = stabber.eulerAngles.z + 180;
                var angles = rend.transform.localEulerAngles;
                angles.z = stabAngle;
                rend.transform.localEulerAngles = angles;
            }
            else
            {
                var flatAngle = 0;
                var angles = rend.transform.localEulerAngles;
                angles.z = flatAngle;
                rend.transform.localEulerAngles = angles;
            }
        if (onFire)
        {
            // The tint moves 0.02 × frameDelta of the way to its target each frame; on fire the
            // green and blue targets fall by 0.002 per unit of fireTime and reach 0 at 500, the
            // same value at which FixedUpdate calls Die(0).
            rend.color = Color.Lerp(
                rend.color,
                new Color(
                    (float)1,
                    1 - Mathf.Clamp01(fireTime * 0.002f),
                    1 - Mathf.Clamp01(fireTime * 0.002f),
                    (float)1) - Color.white * (!ControlScript.darkCharStatic
                    ? 0
                    : 0.3f
                ),
                0.02f * frameDelta
            );
            // The flame grows by 0.02 per delta up to full size and the ignition burst fades at
            // 0.01 per delta, so a 0.2 burst lasts 20 units of delta.
            flameScale = Mathf.Min((float)1, flameScale + 0.02f * delta);
            flameScaleExtra = Mathf.Max((float)0, flameScaleExtra - 0.01f * delta);
            flame.gameObject.SetActive(true);
        }
        else
        {
            // Heat tint: at burnTime 40 blue is already at its 0.8 limit (target 0.2), and by
            // burnTime 50, just before the next level step resets burnTime, green has fallen to
            // 0.5.
            if (burning && syrupState < 4)
                rend.color = Color.Lerp(
                    rend.color,
                    new Color(
                        1 - Mathf.Clamp(burnTime * 0.01f, (float)0, 0.2f),
                        1 - Mathf.Clamp(burnTime * 0.01f, (float)0, 0.8f),
                        1 - Mathf.Clamp(burnTime * 0.02f, (float)0, 0.8f),
                        (float)1) - Color.white * (!ControlScript.darkCharStatic
                        ? 0
                        : 0.3f
                    ),
                    0.02f * frameDelta
                );
            else if (water && !dead)
                rend.color = Color.Lerp(
                    rend.color,
                    new Color(
                        1 - Mathf.Clamp(waterTime * 0.02f, (float)0, 0.6f),
                        1 - Mathf.Clamp(waterTime * 0.015f, (float)0, 0.5f),
                        1 - Mathf.Clamp(waterTime * 0.01f, (float)0, 0.1f),
                        (float)1) - Color.white * (!ControlScript.darkCharStatic
                        ? 0
                        : 0.3f
                    ),
                    0.02f * frameDelta
                );
            else if (inButter && !dead && !butterSoaked)
                rend.color = Color.Lerp(
                    rend.color,
                    new Color(
                        1 - Mathf.Clamp(butterTime * 0.01f, (float)0, 0.1f),
                        1 - Mathf.Clamp(butterTime * 0.01f, (float)0, 0.1f),
                        1 - Mathf.Clamp01(butterTime * 0.02f),
                        (float)1) - Color.white * (!ControlScript.darkCharStatic
                        ? 0
                        : 0.3f
                    ),
                    0.02f * frameDelta
                );
            else if (inSyrup && !dead && syrupState == 0)
                rend.color = Color.Lerp(
                    rend.color,
                    new Color(
                        1 - Mathf.Clamp(syrupTime * 0.01f, (float)0, 0.6f),
                        1 - Mathf.Clamp(syrupTime * 0.013f, (float)0, 0.6f),
                        1 - Mathf.Clamp(syrupTime * 0.015f, (float)0, 0.8f),
                        (float)1) - Color.white * (!ControlScript.darkCharStatic
                        ? 0
                        : 0.3f
                    ),
                    0.02f * frameDelta
                );
            else
                rend.color = Color.Lerp(
                    rend.color,
                    Color.white - Color.white * (!ControlScript.darkCharStatic
                    ? 0
                    : 0.3f
                    ),
                    0.02f * frameDelta
                );
            // Once fire is out the flame shrinks by 0.01 per delta; when it is nearly gone it is
            // hidden and rotation reset, and if the character is dead the whole object is switched
            // off then.
            if (flame.gameObject.activeSelf)
                if (!(flameScale <= 0.001f))
                    flameScale = Mathf.Max((float)0, flameScale - 0.01f * delta);
                else
                {
                    flame.rotation = Quaternion.identity;
                    flame.gameObject.SetActive(false);
                    if (dead)
                        gameObject.SetActive(false);
                }
        }
        // The darkening term subtracts 0.3 from alpha too, so alpha is forced back to 1 after
        // every tint step.
        var opaque = rend.color;
        opaque.a = (float)1;
        rend.color = opaque;
        if (flame.gameObject.activeSelf)
        {
            // The flame offset eases toward the velocity clamped to ±0.3 sideways and 0 to 0.4
            // upward, so it trails movement.
            flamePos = Vector3.Lerp(
                flamePos,
                new Vector3(
                    Mathf.Clamp(rigidbody2D.velocity.x, -0.3f, 0.3f),
                    Mathf.Clamp(rigidbody2D.velocity.y, (float)0, 0.4f),
                    -0.2f),
                0.05f * frameDelta
            );
            // While fading after the fire is out the flame is lifted by (1 − flameScale) × 1.3; at
            // scale 0.5 that is 0.65 above the body.
            flame.position = transform.position + flamePos + new Vector3(0, !onFire
                ? 1 - flameScale
                : 0, (float)0) * 1.3f;
            // The up vector (0, 10) minus velocity leans the flame against the direction of
            // motion; the 0.01 lerp makes the lean slow.
            flame.rotation = Quaternion.Lerp(
                flame.rotation,
                Quaternion.LookRotation(Vector3.forward, new Vector2((float)0, (float)10) - rigidbody2D.velocity),
                0.01f * frameDelta
            );
            var heightScale = flame.localScale;
            // Height grows with speed, clamped to 1 to 1.5 times flameScale, with a small sine
            // flicker and a burst boost; it snaps at rate 1 except when burning steadily with no
            // burst, where it eases at 0.02.
            heightScale.y = Mathf.Lerp(
                flame.localScale.y,
                Mathf.Clamp(rigidbody2D.velocity.magnitude * 0.05f, (float)1, 1.5f) * flameScale * (1 + Mathf.Sin(Time.time * 15) * 0.05f + flameScaleExtra * 1.5f),
                (!(flameScaleExtra == 0 && onFire) ? 1 : 0.02f) * frameDelta
            );
            flame.localScale = heightScale;
            var widthScale = flame.localScale;
            // Width stays at least 0.8 while fading and 0.2 while burning, so a dying flame keeps
            // its width as it shrinks.
            widthScale.x = Mathf.Max(flameScale, !onFire
                ? 0.8f
                : 0.2f
                ) * (1 + Mathf.Cos(Time.time * 14) * 0.05f + flameScaleExtra
                );
            flame.localScale = widthScale;
            // Flame animation speed follows velocity: speed 20 gives 2, clamped to 1.5 to 2.5, and
            // the child flame is kept in step.
            flame.GetComponent<AnimateSprite>().spriteSpeed = Mathf.Clamp(rigidbody2D.velocity.magnitude * 0.1f, 1.5f, 2.5f);
            flameChild.spriteSpeed = flame.GetComponent<AnimateSprite>().spriteSpeed;
        }
        // The crack overlay turns on with the first crack and gets a random ±1 flip on each axis;
        // Mathf.Sign returns 1 for a zero product, so the scale is never 0.
        if (syrupCrack > 0 && !syrupCrackObj.gameObject.activeSelf)
        {
            syrupCrackObj.gameObject.SetActive(true);
            var flipX = Mathf.Sign(Mathf.Sin(Time.time) * UnityEngine.Random.Range(0, 100));
            var crackScaleX = syrupCrackObj.localScale;
            crackScaleX.x = flipX;
            syrupCrackObj.localScale = crackScaleX;
            var flipY = Mathf.Sign(Mathf.Sin(Time.time) * UnityEngine.Random.Range(0, 100));
            var crackScaleY = syrupCrackObj.localScale;
            crackScaleY.y = flipY;
            syrupCrackObj.localScale = crackScaleY;
        }
        // No crack left, for example after a level breaks or syrupState drops below 2, hides the
        // overlay until the next landing.
        if (syrupCrack == 0 && syrupCrackObj.gameObject.activeSelf)
            syrupCrackObj.gameObject.SetActive(false);
        if (syrupCrackObj.gameObject.activeSelf)
        {
            // Overlay frame = crack count plus a per-level offset: level 2 uses crack − 1, level 3
            // crack + 1, level 4 crack + 3, so level 3 with 2 cracks shows frame 3; the clamp to
            // 0..5 needs six crack sprites.
            if (syrupState == 2)
                syrupCrackObj.GetComponent<SpriteRenderer>().sprite = syrupCrackSprites[Mathf.Clamp(syrupCrack - 1, 0, 5)];
            else if (syrupState == 3)
                syrupCrackObj.GetComponent<SpriteRenderer>().sprite = syrupCrackSprites[Mathf.Clamp(syrupCrack + 1, 0, 5)];
            else if (syrupState == 4)
                syrupCrackObj.GetComponent<SpriteRenderer>().sprite = syrupCrackSprites[Mathf.Clamp(syrupCrack + 3, 0, 5)];
            // The overlay takes the body tint so the crack darkens or glows with it.
            syrupCrackObj.GetComponent<SpriteRenderer>().color = rend.color;
        }
        dustColor = burnState != 3
            ? (waterState > 0 || water
                ? stepDustWaterColor
                : (butterSoaked || butter
                    ? stepDustButterColor
                    : (syrupState == 1 || syrup
                        ? stepDustSyrupColor
                        : stepDustColor
                    )
                )
            )
            : stepDustBurnColor;
        // Footstep dust and sound come only from ground walking frames above 0.2 input, and never
        // once the pose is frozen or the character is dead.
        if (spriteState == 1 && syrupState < 2 && !(Mathf.Abs(horInput) <= 0.2f) && !dead)
        {
            // Frame 3 triggers the first puff; the enabled check stops it from restarting on every
            // frame the index stays at 3.
            if (spriteIndex == 3 && !stepDust0.GetComponent<SpriteRenderer>().enabled)
            {
                stepDust0.GetComponent<SpriteRenderer>().enabled = true;
                stepDust0.GetComponent<SpriteRenderer>().color = dustColor;
                stepDust0.GetComponent<AnimateSprite>().spriteIndex = 0;
                stepDust0.GetComponent<AnimateSprite>().spriteSpeed = !sprint
                    ? 4
                    : 6;
                var dustHeight = !sprint
                    ? 1
                    : 1.1f;
                var dustScaleY = stepDust0.transform.localScale;
                dustScaleY.y = dustHeight;
                stepDust0.transform.localScale = dustScaleY;
                // The first puff goes 0.65 behind the facing direction, using the body's x scale
                // as the sign, and 1.25 below the centre.
                stepDust0.transform.position = new Vector3(transform.position.x - 0.65f * transform.localScale.x, transform.position.y - 1.25f, stepDust0.transform.position.z);
                var dustWidth = transform.localScale.x * (!sprint
                    ? 1
                    : 1.1f);
                var dustScaleX = stepDust0.transform.localScale;
                dustScaleX.x = dustWidth;
                stepDust0.transform.localScale = dustScaleX;
                // Sound priority is wet, then heat, then plain; any liquid contact or coating
                // counts as wet, even while burnt.
                if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                    stepSnd.clip = !sprint
                        ? wetStepClip
                        : wetSprintStepClip;
                else if (burnState > 0)
                    stepSnd.clip = !sprint
                        ? toastStepClip
                        : toastSprintStepClip;
                else
                    stepSnd.clip = !sprint
                        ? stepClip
                        : sprintStepClip;
                stepSnd.Play();
                // Pitch is randomised ±5% and scaled by timeScale so steps slow down with slow
                // motion; volume follows stick strength.
                stepSnd.pitch = UnityEngine.Random.Range(0.95f, 1.05f) * Time.timeScale;
                stepSnd.volume = Mathf.Abs(horInput);
            }
            // Frame 7 triggers the second puff, placed 0.25 ahead of the facing direction, so the
            // walk cycle leaves one puff per foot.
            if (spriteIndex == 7 && !stepDust1.GetComponent<SpriteRenderer>().enabled)
            {
                stepDust1.GetComponent<SpriteRenderer>().enabled = true;
                stepDust1.GetComponent<SpriteRenderer>().color = dustColor;
                stepDust1.GetComponent<AnimateSprite>().spriteIndex = 0;
                stepDust1.GetComponent<AnimateSprite>().spriteSpeed = !sprint
                    ? 4
                    : 6;
                var dustHeight = !sprint
                    ? 1
                    : 1.1f;
                var dustScaleY = stepDust1.transform.localScale;
                dustScaleY.y = dustHeight;
                stepDust1.transform.localScale = dustScaleY;
                stepDust1.transform.position = new Vector3(transform.position.x + 0.25f * transform.localScale.x, transform.position.y - 1.25f, stepDust1.transform.position.z);
                var dustWidth = transform.localScale.x * (!sprint
                    ? 1
                    : 1.1f);
                var dustScaleX = stepDust1.transform.localScale;
                dustScaleX.x = dustWidth;
                stepDust1.transform.localScale = dustScaleX;
                if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                    stepSnd.clip = !sprint
                        ? wetStepClip
                        : wetSprintStepClip;
                else if (burnState > 0)
                    stepSnd.clip = !sprint
                        ? toastStepClip
                        : toastSprintStepClip;
                else
                    stepSnd.clip = !sprint
                        ? stepClip
                        : sprintStepClip;
                stepSnd.Play();
                stepSnd.pitch = UnityEngine.Random.Range(0.95f, 1.05f) * Time.timeScale;
                stepSnd.volume = Mathf.Abs(horInput);
            }
        }
        // Each puff hides itself once its AnimateSprite reads frame 7, freeing it for the next
        // step; land and wall-jump dust wait for frame 8.
        if (stepDust0.GetComponent<AnimateSprite>().spriteIndex == 7)
            stepDust0.GetComponent<SpriteRenderer>().enabled = false;
        if (stepDust1.GetComponent<AnimateSprite>().spriteIndex == 7)
            stepDust1.GetComponent<SpriteRenderer>().enabled = false;
        if (landDust.GetComponent<AnimateSprite>().spriteIndex == 8)
            landDust.enabled = false;
        if (wallJumpDust.GetComponent<AnimateSprite>().spriteIndex == 8)
            wallJumpDust.enabled = false;
        // Wall-slide dust runs only outside liquids, as two staggered puffs.
        if (wallTouchRight || wallTouchLeft)
            if (!water && !inButter && !inSyrup)
            {
                if (!wallSlideDust0.GetComponent<SpriteRenderer>().enabled)
                {
                    wallSlideDust0.GetComponent<SpriteRenderer>().enabled = true;
                    wallSlideDust0.GetComponent<SpriteRenderer>().color = dustColor;
                    wallSlideDust0.GetComponent<AnimateSprite>().spriteIndex = 0;
                    // The puff is mirrored to slide direction by the sign of vertical speed,
                    // mirrored vertically for the right wall, and placed 0.95 to the touching
                    // side.
                    var slideDirX = -Mathf.Sign(rigidbody2D.velocity.y);
                    var slideScaleX = wallSlideDust0.transform.localScale;
                    slideScaleX.x = slideDirX;
                    wallSlideDust0.transform.localScale = slideScaleX;
                    var slideDirY = !wallTouchRight
                        ? 1
                        : -1;
                    var slideScaleY = wallSlideDust0.transform.localScale;
                    slideScaleY.y = slideDirY;
                    wallSlideDust0.transform.localScale = slideScaleY;
                    wallSlideDust0.transform.position = new Vector3(transform.position.x + (!wallTouchRight
                        ? -0.95f
                        : 0.95f
                        ), transform.position.y, wallSlideDust0.transform.position.z
                    );
                }
                // The second puff starts only when the first reaches frame 3, so the two alternate
                // along the wall.
                if (!wallSlideDust1.GetComponent<SpriteRenderer>().enabled && wallSlideDust0.GetComponent<AnimateSprite>().spriteIndex == 3)
                {
                    wallSlideDust1.GetComponent<SpriteRenderer>().enabled = true;
                    wallSlideDust1.GetComponent<SpriteRenderer>().color = dustColor;
                    wallSlideDust1.GetComponent<AnimateSprite>().spriteIndex = 0;
                    var slideDirX = -Mathf.Sign(rigidbody2D.velocity.y);
                    var slideScaleX = wallSlideDust1.transform.localScale;
                    slideScaleX.x = slideDirX;
                    wallSlideDust1.transform.localScale = slideScaleX;
                    var slideDirY = !wallTouchRight
                        ? 1
                        : -1;
                    var slideScaleY = wallSlideDust1.transform.localScale;
                    slideScaleY.y = slideDirY;
                    wallSlideDust1.transform.localScale = slideScaleY;
                    wallSlideDust1.transform.position = new Vector3(transform.position.x + (!wallTouchRight
                        ? -0.95f
                        : 0.95f
                        ), transform.position.y, wallSlideDust0.transform.position.z
                    );
                }
            }
        if (wallSlideDust0.GetComponent<AnimateSprite>().spriteIndex == 7)
            wallSlideDust0.GetComponent<SpriteRenderer>().enabled = false;
        if (wallSlideDust1.GetComponent<AnimateSprite>().spriteIndex == 7)
            wallSlideDust1.GetComponent<SpriteRenderer>().enabled = false;
        // While heated the matching particles start: fire and smoke when dry, steam when wet,
        // syrup fire when coated, and the fire sound switches to its steam clip when wet.
        if (burning || onFire)
        {
            if (syrupState == 0)
            {
                if (waterState == 0 && !burnParticles.isPlaying)
                {
                    burnParticles.Play();
                    smokeParticles.Play();
                }
                else if (!steamParticles.isPlaying)
                {
                    steamParticles.Play();
                    steamParticles2.Play();
                }
            }
            else if (!syrupBurnParticles.isPlaying)
            {
                syrupBurnParticles.Play();
                syrupSmokeParticles.Play();
            }
            fireSnd.clip = waterState != 0
                ? fireSteamClip
                : fireClip;
            if (!fireSnd.isPlaying)
                fireSnd.Play();
            else
            {
                // Fire volume ramps by 0.02 per fixedDelta; pitch rises with time on fire, to 1.25
                // at fireTime 250 and 1.5 at 500.
                fireSnd.volume = Mathf.Min((float)1, fireSnd.volume + 0.02f * fixedDelta);
                fireSnd.pitch = Time.timeScale * (1 + fireTime / 500 * 0.5f);
            }
        }
        else if (fireSnd.volume == 0)
            fireSnd.Stop();
        else
            fireSnd.volume = Mathf.Max((float)0, fireSnd.volume - 0.05f * fixedDelta);
        if (!burning && !onFire && burnParticles.isPlaying)
        {
            burnParticles.Stop();
            smokeParticles.Stop();
        }
        if (burnParticles.isPlaying)
        {
            // Heat particle rate follows burnTime × 2, up to about 100 just before a level step,
            // and is held at 100 once on fire; smoke copies it.
            burnParticles.emissionRate = !onFire
                ? burnTime * 2
                : 100;
            smokeParticles.emissionRate = burnParticles.emissionRate;
        }
        if (!burning || syrupState == 0)
            if (syrupBurnParticles.isPlaying)
            {
                syrupBurnParticles.Stop();
                syrupSmokeParticles.Stop();
            }
        if (syrupBurnParticles.isPlaying)
        {
            syrupBurnParticles.emissionRate = burnTime * 2;
            syrupSmokeParticles.emissionRate = syrupBurnParticles.emissionRate;
        }
        if (!burning || waterState == 0)
            if (steamParticles.isPlaying)
            {
                steamParticles.Stop();
                steamParticles2.Stop();
            }
        if (steamParticles.isPlaying)
        {
            // Steam rate scales with wetness too: waterState 2 at burnTime 25 gives 100.
            steamParticles.emissionRate = burnTime * waterState * 2;
            steamParticles2.emissionRate = steamParticles.emissionRate;
        }
        // General bubbles play while soaking in a liquid whose level can still rise: water below
        // level 3, syrup with syrupState 0, or butter not yet soaked, and in every case only when
        // no other coating is present.
        if (water && waterState < 3 && syrupState == 0 && !butterSoaked || (inSyrup && syrupState == 0 && waterState == 0 && !butterSoaked || (inButter && !butterSoaked && waterState == 0 && syrupState == 0)))
            if (!bubbles.isPlaying)
                bubbles.Play();
        // Bubbles stop only when every liquid is done: out of water or at water level 3, out of
        // syrup or already coated, out of butter or already soaked.
        if (!water || waterState == 3)
            if (!inSyrup || (inSyrup && syrupState > 0))
                if (!inButter || (inButter && butterSoaked))
                    if (bubbles.isPlaying)
                        bubbles.Stop();
        // Water bubbles show a wet character that has moved into syrup or butter.
        if (inSyrup || inButter)
            if (!water && waterState > 0 && !waterBubbles.isPlaying)
                waterBubbles.Play();
        if (water || waterState == 0 || (!inSyrup && !inButter))
            if (waterBubbles.isPlaying)
                waterBubbles.Stop();
        // Butter bubbles show a butter-soaked character that is in syrup or water but no longer in
        // butter.
        if (inSyrup || water)
            if (!inButter && !(!butterSoaked || butterBubbles.isPlaying))
                butterBubbles.Play();
        if (inButter || !butterSoaked || (!inSyrup && !water))
            if (butterBubbles.isPlaying)
                butterBubbles.Stop();
        // Syrup bubbles show a syrup-coated character in water, or at syrupState 1 in butter,
        // while out of syrup.
        if (water || inButter)
            if (!inSyrup)
                if (syrupState == 1 || syrupState > 0 && water)
                    if (!syrupBubbles.isPlaying)
                        syrupBubbles.Play();
        // Syrup bubbles stop inside syrup, with no syrup, when hardened out of water, or when
        // neither water nor butter is touched.
        if (inSyrup || syrupState == 0 || ((syrupState > 1 && !water || (!water && !inButter))))
            if (syrupBubbles.isPlaying)
                syrupBubbles.Stop();
        if (butterGate)
        {
            // While the gate's animation frame is below 2 the sprite is squashed vertically by
            // horizontal distance to it: 1 unit away gives 1 / 2.5 = 0.4, under 0.5, which moves
            // the gate to frame 1 and starts butter particles.
            if (butterGate.parent.GetComponent<AnimateSprite>().spriteIndex < 2)
            {
                var squash = !butterGate ? 1 : Mathf.Clamp(Mathf.Abs(butterGate.position.x - transform.position.x) / 2.5f, 0.3f, (float)1);
                var rendScale = rend.transform.localScale;
                rendScale.y = squash;
                rend.transform.localScale = rendScale;
                if (!(rend.transform.localScale.y >= 0.5f))
                {
                    butterGate.parent.GetComponent<AnimateSprite>().spriteIndex = 1;
                    if (!butterParticles.isPlaying)
                        butterParticles.Play();
                }
            }
            else if (butterGate.parent.GetComponent<AnimateSprite>().spriteIndex > 1)
            {
                // At gate frames 2 and above the squash switches to horizontal, driven by vertical
                // distance, and dropping under 0.5 moves the gate to frame 3.
                var squash = !butterGate ? 1 : Mathf.Clamp(Mathf.Abs(butterGate.position.y - transform.position.y) / 2.5f, 0.3f, (float)1);
                var rendScale = rend.transform.localScale;
                rendScale.x = squash;
                rend.transform.localScale = rendScale;
                if (!(rend.transform.localScale.x >= 0.5f))
                {
                    butterGate.parent.GetComponent<AnimateSprite>().spriteIndex = 3;
                    if (!butterParticles.isPlaying)
                        butterParticles.Play();
                }
            }
        }
        else
            rend.transform.localScale = Vector3.one;
        // The slide sound starts on wall contact; on leaving the wall its volume is zeroed before
        // stopping so the next start ramps up from silence.
        if (wallTouchRight || wallTouchLeft)
        {
            if (!wallSlideSnd.isPlaying)
                wallSlideSnd.Play();
        }
        else if (wallSlideSnd.isPlaying)
        {
            wallSlideSnd.volume = (float)0;
            wallSlideSnd.Stop();
        }
        if (wallSlideSnd.isPlaying)
        {
            // Same wet, heat, plain priority as footsteps.
            if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                wallSlideSnd.clip = wallSlideWetClip;
            else if (burnState > 0)
                wallSlideSnd.clip = wallSlideToastClip;
            else
                wallSlideSnd.clip = wallSlideClip;
            // Pitch follows falling speed: 15 units per second gives 1.5, clamped to 0.8 to 2;
            // volume eases toward |vy| × 0.1 capped at 1.
            wallSlideSnd.pitch = Mathf.Clamp(Mathf.Abs(rigidbody2D.velocity.y * 0.1f), 0.8f, (float)2) * Time.timeScale;
            wallSlideSnd.volume = Mathf.Lerp(wallSlideSnd.volume, Mathf.Clamp01(Mathf.Abs(rigidbody2D.velocity.y * 0.1f)), 0.02f * delta);
        }
        if (angelDeath)
        {
            rend.color = new Color((float)1, (float)1, (float)1, 0.5f);
            // The angel flap frame follows a sine wave, index 0 to 4, at half alpha; the flap
            // sound fires when the wave passes the middle frame and the source is free.
            rend.sprite = angelSprites[Mathf.RoundToInt(2 * (1 + Mathf.Sin(Time.time * 5)))];
            if (Mathf.RoundToInt(2 * (1 + Mathf.Sin(Time.time * 5))) == 2 && !stateSnd.isPlaying)
            {
                stateSnd.clip = angelFlapClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
        }
        // An additive copy of the angel frame is shown at full alpha with the same rotation and x
        // scale, so the half-transparent sprite gets a bright overlay.
        if (angelDeath)
        {
            rendAdd.enabled = true;
            rendAdd.sprite = rend.sprite;
            rendAdd.color = rend.color;
            if (angelDeath)
            {
                var fullAlpha = (float)1;
                var addColor = rendAdd.color;
                addColor.a = fullAlpha;
                rendAdd.color = addColor;
            }
            var angleZ = rend.transform.localEulerAngles.z;
            var addAngles = rendAdd.transform.localEulerAngles;
            addAngles.z = angleZ;
            rendAdd.transform.localEulerAngles = addAngles;
            var scaleX = rend.transform.localScale.x;
            var addScale = rendAdd.transform.localScale;
            addScale.x = scaleX;
            rendAdd.transform.localScale = addScale;
        }
        else
            rendAdd.enabled = false;
        if (crushDeath)
            rend.sprite = crushSprite;
        // inTree survives only with syrupState 1 to 3, with syrupState 0 and burnState 2, or with
        // syrupState 4 and some burn level; in all other cases it is cleared every frame.
        if ((syrupState == 0 || syrupState == 4) && burnState == 0
            ||
            (burnState == 3 || burnState < 2) && syrupState == 0)
            inTree = false;
        // On a light background the glow is a black shade that fades in by 0.01 per delta while
        // inTree; on a dark background it is a warm glow, up to 0.8 alpha, shown at burnState 3
        // without fire while below the dark backdrop's edge plus its offset.
        if (ConstantScript.glow)
        {
            glowSprite.enabled = true;
            if (!ControlScript.darkBackStatic)
                if (inTree)
                    glowSprite.color = new Color(0, (float)0, (float)0, Mathf.Clamp01(glowSprite.color.a + 0.01f * delta));
                else
                    glowSprite.color = new Color(0, (float)0, (float)0, Mathf.Clamp01(glowSprite.color.a - 0.01f * delta));
            else if (burnState == 3 && !onFire && !(transform.position.y >= ControlScript.darkBackSprite.position.y + ControlScript.darkBackOffset))
                glowSprite.color = new Color(0.9f, 0.7f, 0.5f, Mathf.Clamp(glowSprite.color.a + 0.01f * delta, (float)0, 0.8f));
            else
                glowSprite.color = new Color(0.9f, 0.7f, 0.5f, Mathf.Clamp01(glowSprite.color.a - 0.01f * delta));
        }
        else
            glowSprite.enabled = false;
        // Swim and soak loops are cut as soon as a pause is requested, since FixedUpdate would
        // otherwise keep them playing.
        if (ControlScript.wantsToPause)
        {
            swimSnd.Stop();
            soakSnd.Stop();
        }
    }

    public virtual void FixedUpdate()
    {
        fixedDelta = ControlScript.fixedDelta;
        // Dry syrup contact, or a coated body on a wall, adds drag: 10 when touching ground or a
        // wall, 1 in the air; water or butter soaking removes it.
        rigidbody2D.drag = (syrup || (syrupState == 1 && (wallTouchLeft || wallTouchRight))) && (waterState == 0 && !butterSoaked)
            ? (!(grounded || wallTouchLeft || wallTouchRight)
                ? 1
                : 10
            )
            : 0;
        // Recomputed here with the dead check added, so forces use zero input after death while
        // Update still reads the stick.
        horInput =
            ((!toasting && !dead && !ControlScript.mixing && !idle)
            ? Input.GetAxis("Horizontal")
            : (float)0)
            * ((!ConstantScript.mirrorMode)
            ? 1
            : -1);
        // The box test below can end water contact when the trigger exit was missed; one named
        // level is left out of it.
        if (water && UnityEngine.Application.loadedLevelName != "caughtebbbonus")
        {
            if (ControlScript.waterCols != null)
            {
                // Box overlap of the body against each listed collider, using boxCol.size centred
                // on the position and each collider's centre and size scaled by its x and y scale,
                // with rotation ignored: a body at x 0 with size 2 spans −1..1, and a collider at
                // x 10 with size 4 and scale 2 spans 6..14, so no overlap; the loop stops at the
                // first hit.
                overlapWater = false;
                {
                    var cols = ControlScript.waterCols;
                    var count = cols.Length;
                    for (var index = 0; index < count; index++)
                    {
                        if (overlapWater)
                        {
                            break;
                        }
                        var col = cols[index];
                        if (col)
                            if (!(transform.position.x - boxCol.size.x * 0.5f >= col.transform.position.x + (col.center.x + col.size.x * 0.5f) * col.transform.localScale.x))
                                if (!(transform.position.x + boxCol.size.x * 0.5f <= col.transform.position.x + (col.center.x - col.size.x * 0.5f) * col.transform.localScale.x))
                                    if (!(transform.position.y - boxCol.size.y * 0.5f >= col.transform.position.y + (col.center.y + col.size.y * 0.5f) * col.transform.localScale.y))
                                        if (!(transform.position.y + boxCol.size.y * 0.5f <= col.transform.position.y + (col.center.y - col.size.y * 0.5f) * col.transform.localScale.y))
                                            overlapWater = true;
                    }
                }
            }
            // Contact is dropped only after waterTime passes 5, so for the first units after
            // entering, and after each soak step resets waterTime, a missing overlap is ignored.
            if (!overlapWater && !(waterTime <= 5))
            {
                if (water && !dead)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = stepDustWaterColor;
                    landDust.transform.position = new Vector3(transform.position.x, transform.position.y - 1.25f, landDust.transform.position.z);
                    waterParticles.Play();
                    leaveWaterSnd.transform.position = transform.position;
                    leaveWaterSnd.Play();
                    leaveWaterSnd.pitch = Time.timeScale;
                }
                water = false;
                flow = Vector2.zero;
            }
        }
        if (syrup || inSyrup)
        {
            if (ControlScript.syrupCols != null)
            {
                overlapSyrup = false;
                {
                    var cols = ControlScript.syrupCols;
                    var count = cols.Length;
                    for (var index = 0; index < count; index++)
                    {
                        if (overlapSyrup)
                        {
                            break;
                        }
                        var col = cols[index];
                        if (col)
                            if (!(transform.position.x - boxCol.size.x * 0.5f >= col.transform.position.x + (col.center.x + col.size.x * 0.5f) * col.transform.localScale.x))
                                if (!(transform.position.x + boxCol.size.x * 0.5f <= col.transform.position.x + (col.center.x - col.size.x * 0.5f) * col.transform.localScale.x))
                                    if (!(transform.position.y - boxCol.size.y * 0.5f >= col.transform.position.y + (col.center.y + col.size.y * 0.5f) * col.transform.localScale.y))
                                        if (!(transform.position.y + boxCol.size.y * 0.5f <= col.transform.position.y + (col.center.y - col.size.y * 0.5f) * col.transform.localScale.y))
                                            overlapSyrup = true;
                    }
                }
            }
            // Leaving syrup by overlap clears both syrup flags, with the exit splash only when
            // inSyrup was set.
            if (!overlapSyrup && !(syrupTime <= 5))
            {
                syrup = false;
                if (inSyrup)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = stepDustSyrupColor;
                    landDust.transform.position = new Vector3(transform.position.x, transform.position.y - 1.25f, landDust.transform.position.z);
                    syrupParticles.Play();
                    leaveWaterSnd.transform.position = transform.position;
                    leaveWaterSnd.Play();
                    leaveWaterSnd.pitch = Time.timeScale;
                }
                inSyrup = false;
            }
        }
        // Also checked while butterObj is still held, so butter contact ends even if the trigger
        // exit never came.
        if (butter || inButter || butterObj)
        {
            if (ControlScript.butterCols != null)
            {
                overlapButter = false;
                {
                    var cols = ControlScript.butterCols;
                    var count = cols.Length;
                    for (var index = 0; index < count; index++)
                    {
                        if (overlapButter)
                        {
                            break;
                        }
                        var col = cols[index];
                        if (col)
                            if (!(transform.position.x - boxCol.size.x * 0.5f >= col.transform.position.x + (col.center.x + col.size.x * 0.5f) * col.transform.localScale.x))
                                if (!(transform.position.x + boxCol.size.x * 0.5f <= col.transform.position.x + (col.center.x - col.size.x * 0.5f) * col.transform.localScale.x))
                                    if (!(transform.position.y - boxCol.size.y * 0.5f >= col.transform.position.y + (col.center.y + col.size.y * 0.5f) * col.transform.localScale.y))
                                        if (!(transform.position.y + boxCol.size.y * 0.5f <= col.transform.position.y + (col.center.y - col.size.y * 0.5f) * col.transform.localScale.y))
                                            overlapButter = true;
                    }
                }
            }
            if (!overlapButter && !(butterTime <= 5))
            {
                // A soaked character keeps butter set, and after death butterObj and inButter are
                // left unchanged.
                if (!butterSoaked)
                    butter = false;
                if (!dead)
                {
                    butterObj = null;
                    if (inButter)
                    {
                        landDust.enabled = true;
                        landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                        landDust.GetComponent<SpriteRenderer>().color = stepDustButterColor;
                        landDust.transform.position = new Vector3(transform.position.x, transform.position.y - 1.25f, landDust.transform.position.z);
                        butterParticles.Play();
                        leaveWaterSnd.transform.position = transform.position;
                        leaveWaterSnd.Play();
                        leaveWaterSnd.pitch = Time.timeScale;
                    }
                    inButter = false;
                }
            }
        }
        if (butterSoaked)
            butter = true;
        // Layers 8 and 12 stop colliding while rising faster than 0.01 and collide again
        // otherwise; this Physics2D setting is global, so it acts on every object on those layers.
        Physics2D.IgnoreLayerCollision(8, 12, rigidbody2D.velocity.y > 0.01f);
        // A butter object that is gone, which Unity's null check also reports for a destroyed
        // object, clears butter contact on the next step.
        if (!butterObj && butterObjExisted)
        {
            butter = false;
            inButter = false;
        }
        butterObjExisted = butterObj != null;
        // Counts down only from a positive value; -1 from a heat trigger is left alone, so only
        // leaving the trigger starts the two-unit delay.
        if (!(endBurnTimer <= 0))
            endBurnTimer = Mathf.Max((float)0, endBurnTimer - fixedDelta);
        // A heat object that is switched off ends burning at once.
        if (burning && burnObj && !burnObj.activeSelf)
            burning = false;
        if (endBurnTimer == 0)
            burning = false;
        // Butter soaking runs only while inButter and not hardened, at half speed if coated in
        // syrup, wet or at burn level 3; with fixedDelta 1 a clean character soaks after 51 steps,
        // otherwise after 101.
        butterTime = !(inButter && syrupState < 2)
            ? 0
            : (butterTime + fixedDelta * ((syrupState == 0 && waterState == 0 && burnState < 3)
            ? 1
            : 0.5f));
        // Butter soaking wipes every other level and resets its timer; the clip plays only on the
        // first soak, and a burning character never soaks.
        if (!(butterTime <= 50) && !onFire)
        {
            if (!butterSoaked)
            {
                stateSnd.clip = butterSoakClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
            butterSoaked = true;
            burnState = 0;
            waterState = 0;
            syrupState = 0;
            butterTime = 0;
        }
        // Syrup soaking runs at half speed when butter-soaked, wet or at burn level 3.
        syrupTime = !inSyrup
            ? 0
            : (syrupTime + fixedDelta * ((!butterSoaked && waterState == 0 && burnState < 3)
            ? 1
            : 0.5f));
        // A full soak coats a clean character to level 1, but an already hardened one keeps its
        // level; either way water, burn, butter and the butter gate are cleared.
        if (!(syrupTime <= 50))
        {
            if (syrupState == 0)
            {
                syrupState = 1;
                stateSnd.clip = syrupSoakClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
            waterState = 0;
            burnState = 0;
            butterSoaked = false;
            butter = false;
            syrupTime = 0;
            butterGate = null;
        }
        // burnTime and fireTime restart from 0 whenever their flag drops, so leaving heat loses
        // all progress toward the next level.
        burnTime = !burning
            ? 0
            : burnTime + fixedDelta;
        fireTime = !onFire
            ? 0
            : fireTime + fixedDelta;
        // Each full burn period of 51 steps at fixedDelta 1 does one thing per material: raises
        // burnState when dry and uncoated, removes one water level when wet, and hardens syrup one
        // level; a torch starts burnTime at 30, so its first step comes after 21 steps.
        if (!(burnTime <= 50))
        {
            if (waterState == 0 && syrupState == 0)
            {
                if (burnState < 3)
                {
                    stateSnd.clip = burnUpClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale;
                }
                burnState = Mathf.Min(burnState + 1, 3);
            }
            // Wet and burning: burnState stays the same this period and waterState falls by one,
            // so a waterState 2 character needs two periods to dry before it starts to burn.
            if (waterState > 0)
            {
                stateSnd.clip = burnSteamClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
            waterState = Mathf.Max(waterState - 1, 0);
            // Heat hardens syrup up to 4 and wipes the crack count, since the cracks belong to the
            // old level.
            if (syrupState > 0)
            {
                if (syrupState < 4)
                {
                    stateSnd.clip = syrupState != 3
                        ? burnSyrupClip
                        : burnSyrupMaxClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale;
                }
                syrupState = Mathf.Min(syrupState + 1, 4);
                syrupCrack = 0;
            }
            burnTime = 0;
            // Reaching level 3 sets the character on fire; this also re-ignites a level 3
            // character whose fire was put out, once it has burned for another period.
            if (burnState == 3 && !onFire)
            {
                onFire = true;
                flameScaleExtra = 0.2f;
                stateSnd.clip = onFireClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
        }
        // Syrup and water put out the fire every step, which also resets fireTime.
        if (inSyrup)
            onFire = false;
        // Water soaking runs at half speed when butter-soaked, syrup-coated, at water level 3 or
        // burn level 3.
        waterTime = !water
            ? 0
            : (waterTime + fixedDelta * ((!butterSoaked && syrupState == 0 && waterState < 3 && burnState < 3)
            ? 1
            : 0.5f));
        if (water)
            onFire = false;
        // Swim volume follows speed (10 units per second is full), with pitch 0.5 plus volume; the
        // soak hiss rises only while a level can still be gained and fades otherwise.
        if (water || inButter || inSyrup)
        {
            if (!swimSnd.isPlaying)
                swimSnd.Play();
            else
            {
                swimSnd.volume = Mathf.Lerp(swimSnd.volume, Mathf.Clamp01(rigidbody2D.velocity.magnitude * 0.1f), 0.05f * fixedDelta);
                swimSnd.pitch = (0.5f + swimSnd.volume) * Time.timeScale;
            }
            if (!soakSnd.isPlaying)
                soakSnd.Play();
            else
            {
                if ((water || (inButter && !butterSoaked && syrupState < 2 || inSyrup && syrupState == 0)) && !dead)
                    soakSnd.volume = Mathf.Min((float)1, soakSnd.volume + 0.05f * fixedDelta);
                else
                    soakSnd.volume = Mathf.Max((float)0, soakSnd.volume - 0.05f * fixedDelta);
                soakSnd.pitch = Time.timeScale;
            }
        }
        else
        {
            swimSnd.volume = (float)0;
            swimSnd.Stop();
            soakSnd.volume = (float)0;
            soakSnd.Stop();
        }
        // Each full water period: at level 3 the character dies; if clean it gains a water level
        // or loses butter soaking; with burn or syrup levels it only plays the soak clip. In every
        // case burn and syrup then drop one level, so burnState 2 needs two periods before water
        // starts collecting.
        if (!(waterTime <= 50))
        {
            if (waterState == 3)
                Die(1);
            else if (burnState == 0 && syrupState == 0)
                if (butterSoaked)
                {
                    butterSoaked = false;
                    butterGate = null;
                    butter = false;
                    stateSnd.clip = waterSoakClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale;
                }
                else
                {
                    if (waterState < 3)
                    {
                        stateSnd.clip = waterState >= 2
                            ? soggyClip
                            : waterSoakClip;
                        stateSnd.Play();
                        stateSnd.pitch = Time.timeScale;
                    }
                    waterState = Mathf.Min(waterState + 1, 3);
                }
            else if (burnState > 0 || syrupState > 0)
            {
                stateSnd.clip = waterSoakClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
            burnState = Mathf.Max(burnState - 1, 0);
            syrupState = Mathf.Max(syrupState - 1, 0);
            syrupCrack = 0;
            waterTime = 0;
        }
        // 500 units of fire, the same point at which the fire tint bottoms out, end in the ash
        // death.
        if (!(fireTime <= 500))
            Die(0);
        // Layers 8 and 18 stop colliding while butter-soaked; as a global Physics2D setting this
        // lasts until soaking ends and the next step restores it.
        Physics2D.IgnoreLayerCollision(8, 18, butterSoaked);
        // While squashed by a gate at frames 0 to 1, the body is pushed 10 units sideways away
        // from the gate until the squash ends.
        if (butterGate && butterGate.parent.GetComponent<AnimateSprite>().spriteIndex < 2)
            if (!(rend.transform.localScale.y >= 1))
                rigidbody2D.AddForce(new Vector2(Mathf.Sign(transform.position.x - butterGate.position.x) * 10, (float)0));
        wasGrounded = grounded;
        // Ground probe: a 1.8 wide strip from 1.1 to 1.3 below the centre, filtered by groundMask.
        groundCol = Physics2D.OverlapArea(
            new Vector2(transform.position.x - 0.9f, transform.position.y - 1.1f),
            new Vector2(transform.position.x + 0.9f, transform.position.y - 1.3f),
            groundMask.value
            );
        grounded = groundCol != null;
        otherVel = Vector2.zero;
        if (grounded)
        {
            if (groundCol.attachedRigidbody)
            {
                otherVel = groundCol.attachedRigidbody.rigidbody2D.velocity;
                // Walking on a butter block pushes the block opposite to the input, 50 walking or
                // 80 sprinting, so it slides away under the feet.
                if (groundCol.GetComponent<ButterBlockScript>())
                    groundCol.attachedRigidbody.AddForce(new Vector2(-horInput * (!sprint ? 50 : 80), (float)0));
            }
            // First grounded step after being airborne: add a crack, then dust, landing sound and
            // particles for each coating that is present.
            if (!wasGrounded)
            {
                syrupCrack++;
                if (!dead)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = dustColor;
                    landDust.transform.position = new Vector3(transform.position.x, transform.position.y - 1.25f, landDust.transform.position.z);
                    if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                        landSnd.clip = landWetClip;
                    else if (burnState > 0)
                        landSnd.clip = landToastClip;
                    else if (syrupState > 1)
                        landSnd.clip = landSyrupClip;
                    else
                        landSnd.clip = landClip;
                    landSnd.Play();
                    landSnd.pitch = UnityEngine.Random.Range(0.9f, 1.1f) * Time.timeScale;
                }
                if (burnState == 3 && !water && !inButter && !inSyrup)
                    dustParticles.Play();
                if (waterState > 0 && !water)
                    waterParticles.Play();
                if (butterSoaked && !inButter)
                    butterParticles.Play();
                if (syrupState == 1 && !inSyrup)
                    syrupParticles.Play();
                else if (syrupState > 1)
                    syrupDustParticles.Play();
            }
        }
        // Standing still on ground almost turns off gravity, and on a moving body a force pulls
        // the velocity toward that body's, with its x part times 3; the gain is 10, dropping to 1
        // or 2 on butter, and 0 once syrupState is 2 or more, since this branch always runs
        // grounded.
        if (horInput == 0 && grounded)
        {
            rigidbody2D.gravityScale = 0.01f;
            if (groundCol.attachedRigidbody)
                rigidbody2D.AddForce(new Vector2(groundCol.attachedRigidbody.velocity.x * 3 - rigidbody2D.velocity.x, groundCol.attachedRigidbody.velocity.y - rigidbody2D.velocity.y) * (float)(!(butter && grounded) ? 10 : !sprint ? 1 : 2) * (float)(syrupState >= 2 ? !grounded ? 2 : 0 : 1));
        }
        else
            rigidbody2D.gravityScale = !((wallTouchRight || wallTouchLeft) && (syrup || syrupState == 1) && waterState == 0)
                ? 1
                : 0.5f
                ;
        // Cracks count only while hardened; dropping below level 2 clears them.
        if (syrupState < 2)
            syrupCrack = 0;
        // Three cracks break one level; a break that would leave level 1 removes the syrup
        // completely and plays the heavier clip, so level 2 with three landings goes straight to
        // 0, while level 4 goes to 3.
        if (syrupCrack > 2)
        {
            syrupCrack = 0;
            syrupState = Mathf.Max(0, syrupState - 1);
            if (syrupState == 1)
            {
                syrupState = 0;
                stateSnd.clip = syrupBreakMaxClip;
            }
            else
                stateSnd.clip = syrupBreakClip;
            syrupBreakParticles.Play();
            stateSnd.Play();
            stateSnd.pitch = Time.timeScale;
        }
        // Wall probes are thin strips 1 to 1.1 out from each side, from 1.1 above to 1.2 below the
        // centre.
        wasWallTouch = wallTouchRight || wallTouchLeft;
        if (syrupState < 2 && !dead)
        {
            wallTouchRight = Physics2D.OverlapArea(new Vector2(transform.position.x + 1, transform.position.y + 1.1f), new Vector2(transform.position.x + 1.1f, transform.position.y - 1.2f), groundMask
                ) != null;
            wallTouchLeft = Physics2D.OverlapArea(new Vector2(transform.position.x - 1.1f, transform.position.y + 1.1f), new Vector2(transform.position.x - 1, transform.position.y - 1.2f), groundMask
                ) != null;
        }
        else
        {
            wallTouchRight = false;
            wallTouchLeft = false;
        }
        // First wall contact plays the wall landing sound with the usual wet, heat, plain
        // priority.
        if (wallTouchRight || wallTouchLeft)
            if (!wasWallTouch)
            {
                if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                    landSnd.clip = wallLandWetClip;
                else if (burnState > 0)
                    landSnd.clip = wallLandToastClip;
                else
                    landSnd.clip = wallLandClip;
                landSnd.Play();
                landSnd.pitch = UnityEngine.Random.Range(0.9f, 1.1f) * Time.timeScale;
            }
        // Sprinting doubles the base speed unless hardened: base 20 gives 40.
        runSpeed = initialRunSpeed * (!(sprint && syrupState < 2)
            ? 1
            : 2);
        // A proportional push toward horInput × (runSpeed − ground x velocity): at target 20 and
        // current 5 the force is 15 × 10 = 150, or 15 on butter ground walking; hardened on ground
        // the target is 0, and hardened in the air the gain is halved.
        rigidbody2D.AddForce(new Vector2(horInput * (runSpeed - otherVel.x) * ((syrupState < 2
            ? 1
            : (grounded ? 0 : 1)
            )
            ) - rigidbody2D.velocity.x, (float)0) * (float)(!(butter && grounded) ? 10 : !(sprint && syrupState < 2) ? 1 : 2) * (!(syrupState > 1 && !grounded)
            ? 1
            : 0.5f
            ));
        // Input against the motion, no input, mixing or idle brakes with −vx × 10, except on
        // butter ground, when hardened in the air, or on layer 13 ground.
        if ((Mathf.Sign(horInput) != Mathf.Sign(rigidbody2D.velocity.x) && horInput != 0 || horInput == 0) && ((!butter || !grounded) && (syrupState < 2 || grounded)) || (ControlScript.mixing || idle))
            if (groundCol)
            {
                if (groundCol.gameObject.layer != 13)
                    rigidbody2D.AddForce(new Vector2(-rigidbody2D.velocity.x, (float)0) * (float)10);
            }
            else
                rigidbody2D.AddForce(new Vector2(-rigidbody2D.velocity.x, (float)0) * (float)10);
        if (!(punchTimer <= 0))
            rigidbody2D.AddForce(new Vector2(punchDir * 2000, (float)0));
        punchTimer = Mathf.Max((float)0, punchTimer - fixedDelta);
        // The grace window refills only while grounded with no jump force pending, so the frames
        // of a jump just starting do not refill it.
        if (grounded)
        {
            if (jumpTimer == 0)
                leaveGroundTimer = 10;
        }
        else
        {
            leaveGroundTimer = Mathf.Max((float)0, leaveGroundTimer - fixedDelta);
            // Being in the air raises breathing like walking does, so the idle loop is fast after
            // a landing.
            breathSpeed = Mathf.Max(breathSpeed, 0.5f * (burnState != 1
                ? (burnState != 2
                    ? (burnState != 3
                        ? 1
                        : (!onFire ? 1.4f : 2)
                    )
                    : 1.2f)
                : 1.1f));
        }
        // Falling without jumping uses the single jump, so only the grace window allows a jump
        // after walking off.
        if (!grounded && jumps == 0 && maxJumps <= 1)
            jumps = 1;
        // A jump starts when Jump is held, a jump is available, canJump is set and no force is
        // pending, and the character is grounded or not touching a wall, which leaves wall contact
        // in the air to the wall-jump branch.
        if (Input.GetButton("Jump") && maxJumps > 0 && !toasting && !crushDeath && !ControlScript.mixing && !idle)
        {
            if (grounded || leaveGroundTimer > 0 || jumps < maxJumps)
                if (canJump && jumpTimer == 0)
                    if (!wallTouchRight && !wallTouchLeft && !grounded || grounded)
                    {
                        if (!dead)
                            jumpTimer = (!(syrup && waterState == 0) ? 100 : 75) * jumpHeight;
                        leaveGroundTimer = 0;
                        if (syrupState < 2)
                            spriteIndex = 0;
                        if (burnState == 3 && !water && !inButter && !inSyrup)
                            dustParticles.Play();
                        if (waterState > 0 && !water)
                            waterParticles.Play();
                        if (butterSoaked && !inButter)
                            butterParticles.Play();
                        if (syrupState == 1 && !inSyrup)
                            syrupParticles.Play();
                        if (waterState > 0 || syrupState == 1 || butterSoaked || water || inButter || inSyrup || butter || syrup)
                            jumpSnd.clip = jumpWetClip;
                        else if (burnState > 0)
                            jumpSnd.clip = jumpToastClip;
                        else
                            jumpSnd.clip = jumpClip;
                        jumpSnd.Play();
                        jumpSnd.pitch = UnityEngine.Random.Range(0.9f, 1.1f) * Time.timeScale;
                        // Counts every started jump in the shared total.
                        ConstantScript.jumps++;
                    }
            // While held, falling is cancelled and the remaining jumpTimer is applied as force:
            // jumpHeight 4 gives 400, 375, 350 … down to 0 over 16 steps at fixedDelta 1, so
            // releasing early gives a lower jump.
            if (canJump)
            {
                var upSpeed = Mathf.Max(0, rigidbody2D.velocity.y);
                var velocity = rigidbody2D.velocity;
                velocity.y = upSpeed;
                rigidbody2D.velocity = velocity;
                rigidbody2D.AddForce(new Vector2((float)0, jumpTimer));
            }
            jumpTimer = Mathf.Max((float)0, jumpTimer - 25 * fixedDelta);
            // An empty timer blocks any further force until Jump is released.
            if (jumpTimer == 0)
                canJump = false;
            jumped = true;
        }
        else
        {
            // Releasing after a hold counts one jump and cuts the remaining force.
            if (jumped)
            {
                jumpTimer = 0;
                jumps++;
                jumped = false;
            }
            // canJump is refreshed only while released, so holding Jump through a landing does not
            // start a new jump.
            canJump = grounded || leaveGroundTimer > 0 || jumps < maxJumps;
            if (grounded)
                jumps = 0;
        }
        if (Input.GetButton("Jump") && !toasting && !ControlScript.mixing && !idle)
        {
            // A wall jump needs Jump held, air, wall contact, a wall jump allowed since the last
            // release, no wall force pending and a release since the last wall jump.
            if (!grounded && (wallTouchRight || wallTouchLeft) && canWallJump && wallJumpTimer == 0 && wallJumpReleased)
            {
                // The push is away from the wall: 7000, or 5000 in syrup, divided by timeScale so
                // it keeps its strength in slow motion (14000 at timeScale 0.5).
                rigidbody2D.AddForce(new Vector2((!wallTouchRight
                    ? !wallTouchLeft ? 0 : 1
                    : -1)
                    * (!syrup
                    ? 7000
                    : 5000)
                    * (1 / Mathf.Max(0.001f, Time.timeScale)
                    ), (float)0)
                );
                // Upward speed is kept between 0 and 30 so the wall jump neither falls at once nor
                // adds to a fast rise.
                var clampedUp = Mathf.Clamp(rigidbody2D.velocity.y, (float)0, (float)30);
                var velocity = rigidbody2D.velocity;
                velocity.y = clampedUp;
                rigidbody2D.velocity = velocity;
                if (!dead)
                    wallJumpTimer = (!(syrup && waterState == 0) ? 100 : 75) * jumpHeight;
                // Both flags wait for a release of Jump in the air, which sets canWallJump only if
                // no ordinary jump force is left.
                canWallJump = false;
                wallJumpReleased = false;
                if (syrupState < 2)
                    spriteIndex = 0;
                if (!water && !inButter && !inSyrup && !dead)
                {
                    wallJumpDust.enabled = true;
                    wallJumpDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    wallJumpDust.GetComponent<SpriteRenderer>().color = dustColor;
                    wallJumpDust.transform.position = new Vector3(transform.position.x + (!wallTouchRight
                        ? -0.95f
                        : 0.95f
                        ), transform.position.y, wallJumpDust.transform.position.z
                    );
                    var dustAngle = !wallTouchRight
                        ? 30
                        : -30;
                    var dustAngles = wallJumpDust.transform.eulerAngles;
                    dustAngles.z = dustAngle;
                    wallJumpDust.transform.eulerAngles = dustAngles;
                }
                if (burnState == 3 && !water && !inButter && !inSyrup)
                    dustParticles.Play();
                if (waterState > 0 && !water)
                    waterParticles.Play();
                if (butterSoaked && !inButter)
                    butterParticles.Play();
                if (syrupState == 1 && !inSyrup)
                    syrupParticles.Play();
                jumpSnd.Play();
                jumpSnd.pitch = UnityEngine.Random.Range(0.9f, 1.1f) * Time.timeScale;
                ConstantScript.jumps++;
            }
            else if (!(wallJumpTimer <= 0))
            {
                // Holding after a wall jump adds the decaying upward force like a ground jump.
                var upSpeed = Mathf.Max(0, rigidbody2D.velocity.y);
                var velocity = rigidbody2D.velocity;
                velocity.y = upSpeed;
                rigidbody2D.velocity = velocity;
                rigidbody2D.AddForce(new Vector2((float)0, wallJumpTimer));
                wallJumpTimer = Mathf.Max((float)0, wallJumpTimer - 25 * fixedDelta);
            }
        }
        else
        {
            canWallJump = jumpTimer == 0 && !grounded;
            wallJumpTimer = 0;
            wallJumpReleased = true;
        }
        // Water current applied every step, scaled by fixedDelta.
        rigidbody2D.AddForce(flow * (float)15 * fixedDelta);
        // A train contact together with a track contact this step kills when the body moves
        // against the train and sits on its leading side: with positive train speed, moving left
        // while right of the train's x.
        if (trainCol && trackCol)
            if (-Mathf.Sign(rigidbody2D.velocity.x) == Mathf.Sign(ControlScript.trainSpeedStatic))
                if (!(trainColPos >= transform.position.x) && ControlScript.trainSpeedStatic > 0 || !(trainColPos <= transform.position.x) && !(ControlScript.trainSpeedStatic >= 0))
                    Die(0);
        // Contact flags last one step; the position sentinel is overwritten by the next train
        // contact.
        trainCol = false;
        trackCol = false;
        trainColPos = float.PositiveInfinity * -Mathf.Sign(ControlScript.trainSpeedStatic);
        noSpikeTimer = Mathf.Max((float)0, noSpikeTimer - fixedDelta);
        // The angel death replaces physics: no gravity or drag, no sideways speed, vertical speed
        // 0 to 3 on a sine wave, and depth −15 to draw in front.
        if (angelDeath)
        {
            rigidbody2D.gravityScale = (float)0;
            rigidbody2D.drag = (float)0;
            var stopX = 0;
            var stopped = rigidbody2D.velocity;
            stopped.x = stopX;
            rigidbody2D.velocity = stopped;
            var hover = (1 + Mathf.Sin(Time.time * 5)) * 1.5f;
            var hovering = rigidbody2D.velocity;
            hovering.y = hover;
            rigidbody2D.velocity = hovering;
            var depth = -15;
            var charPos = transform.position;
            charPos.z = depth;
            transform.position = charPos;
        }
    }

    /// <summary>
    /// Gathers hazard, train, track, fire and crusher contacts from every point of the hit, then
    /// settles the results once: stabbing, slicing or crushing kills an uncoated character, while
    /// hardened syrup and burnt levels bounce it off and lose a level instead.
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        bool rightHit = default(bool);
        Vector2 rightHitNormal = default(Vector2);
        Vector2 rightHitPoint = default(Vector2);
        Transform crusher = null;
        Collider2D sliceObj = null;
        // Every contact point is scanned; later points can overwrite the hit normal, point and
        // slice state of earlier ones.
        var contacts = col.contacts;
        var count = contacts.Length;
        for (
            var index = 0;
            index < count;
            index++)
        {
            var contact = contacts[index];
            // A contact with a body carrying TrainScript records that train's x for the next
            // FixedUpdate's crush test.
            if (contact.collider.attachedRigidbody)
                if (contact.collider.attachedRigidbody.GetComponent<TrainScript>())
                {
                    trainCol = true;
                    trainColPos = contact.collider.attachedRigidbody.transform.position.x;
                }
            // Layer 29 sets the character on fire at level 3, wipes every liquid state and
            // launches it upward at 50; the sound plays only when above the collider's origin and
            // the state source is free.
            if (contact.collider.gameObject.layer == 29)
            {
                onFire = true;
                flameScaleExtra = 0.2f;
                if (!stateSnd.isPlaying)
                    if (!(transform.position.y <= contact.collider.transform.position.y))
                    {
                        stateSnd.clip = onFireClip;
                        stateSnd.Play();
                        stateSnd.pitch = Time.timeScale;
                    }
                burnState = 3;
                butterSoaked = false;
                butterGate = null;
                syrupState = 0;
                waterState = 0;
                inButter = false;
                inSyrup = false;
                water = false;
                butter = false;
                syrup = false;
                var launchSpeed = 50;
                var velocity = rigidbody2D.velocity;
                velocity.y = launchSpeed;
                rigidbody2D.velocity = velocity;
            }
            if (contact.collider.gameObject.layer == 13)
                trackCol = true;
            // A layer 21 hit takes its normal from the collider's up axis and always counts as a
            // stab, clearing any slice from an earlier point.
            if (contact.collider.gameObject.layer == 21)
            {
                rightHit = true;
                rightHitNormal = contact.collider.transform.up;
                rightHitPoint = contact.point;
                sliceCol = false;
                sliceObj = null;
            }
            if (contact.collider.gameObject.layer == 22)
                crusher = contact.collider.transform;
            // A layer 27 hit uses the contact normal and slices only an uncut-able state check:
            // burnState 0 and syrupState below 2.
            if (contact.collider.gameObject.layer == 27)
            {
                rightHit = true;
                if (burnState == 0 && syrupState < 2)
                {
                    sliceCol = true;
                    sliceObj = contact.collider;
                }
                rightHitNormal = contact.normal;
                rightHitPoint = contact.point;
            }
        }
        // Hits are settled only after immunity has run out and while alive; an uncoated, unburnt
        // character dies by slicing (Die(6)) or stabbing (Die(3)).
        if (rightHit && noSpikeTimer == 0 && !dead)
            if (syrupState < 2 && burnState == 0)
                if (sliceCol)
                {
                    if (sliceObj)
                    {
                        // The cutting collider and its parent move to layer 16 before the slicing
                        // death.
                        sliceObj.gameObject.layer = 16;
                        if (sliceObj.transform.parent)
                            sliceObj.transform.parent.gameObject.layer = 16;
                    }
                    Die(6);
                }
                else
                {
                    Die(3);
                    stateSnd.clip = stabClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale;
                }
            else if (syrupState > 1)
            {
                // Hardened syrup takes three cracks at once, which breaks one level on the next
                // FixedUpdate, and the body is pushed off the hazard.
                syrupCrack = 3;
                // Push directions are chosen from the normal: a normal of (0.8, 0.6) is above 0.5
                // on both axes and gives both a sideways push, 100 at level 2 and 40 at higher
                // levels, and a vertical push of 30, each away from the contact point.
                if (Vector2.Dot(rightHitNormal, Vector2.right) > 0.5f || !(Vector2.Dot(rightHitNormal, Vector2.right) >= -0.5f))
                {
                    var pushX = Mathf.Sign(transform.position.x - rightHitPoint.x) * (syrupState != 2
                        ? 40
                        : 100
                        );
                    var velocity = rigidbody2D.velocity;
                    velocity.x = pushX;
                    rigidbody2D.velocity = velocity;
                }
                if (Vector2.Dot(rightHitNormal, Vector2.up) > 0.5f || !(Vector2.Dot(rightHitNormal, Vector2.up) >= -0.5f))
                {
                    var pushY = Mathf.Sign(transform.position.y - rightHitPoint.y) * 30;
                    var velocity = rigidbody2D.velocity;
                    velocity.y = pushY;
                    rigidbody2D.velocity = velocity;
                }
                // Ten units of immunity stop the same hazard from hitting on the next contacts.
                noSpikeTimer = 10;
            }
            else if (burnState > 0)
            {
                if (burnState == 3)
                    dustParticles.Play();
                else
                    toastParticles.Play();
                // A burnt character loses one burn level per hit unless on fire, then gets a 100
                // sideways and 30 vertical push.
                if (!onFire)
                    burnState = Mathf.Max(burnState - 1, 0);
                if (Vector2.Dot(rightHitNormal, Vector2.right) > 0.5f || !(Vector2.Dot(rightHitNormal, Vector2.right) >= -0.5f))
                {
                    var pushX = Mathf.Sign(transform.position.x - rightHitPoint.x) * 100;
                    var velocity = rigidbody2D.velocity;
                    velocity.x = pushX;
                    rigidbody2D.velocity = velocity;
                }
                if (Vector2.Dot(rightHitNormal, Vector2.up) > 0.5f || !(Vector2.Dot(rightHitNormal, Vector2.up) >= -0.5f))
                {
                    var pushY = Mathf.Sign(transform.position.y - rightHitPoint.y) * 30;
                    var velocity = rigidbody2D.velocity;
                    velocity.y = pushY;
                    rigidbody2D.velocity = velocity;
                }
                noSpikeTimer = 10;
                stateSnd.clip = stabToastClip;
                stateSnd.Play();
                stateSnd.pitch = Time.timeScale;
            }
        // Crushing needs a crusher moving down, the body's centre under the crusher's bottom edge
        // and inside its left and right edges, all read from its BoxCollider2D scaled by its
        // transform, and ground contact now or on the last step.
        if (crusher)
            if (!(crusher.rigidbody2D.velocity.y >= 0))
                if (!(transform.position.y >= crusher.position.y + (crusher.GetComponent<BoxCollider2D>().center.y - crusher.GetComponent<BoxCollider2D>().size.y * 0.5f) * crusher.localScale.y))
                    if (!(transform.position.x >= crusher.position.x + (crusher.GetComponent<BoxCollider2D>().center.x + crusher.GetComponent<BoxCollider2D>().size.x * 0.5f) * crusher.localScale.x))
                        if (!(transform.position.x <= crusher.position.x + (crusher.GetComponent<BoxCollider2D>().center.x - crusher.GetComponent<BoxCollider2D>().size.x * 0.5f) * crusher.localScale.x))
                            if (grounded || wasGrounded)
                            {
                                // If ground contact was just lost, the body is made to fall at
                                // least as fast as the crusher.
                                if (!grounded)
                                {
                                    var fallSpeed = Mathf.Min(crusher.rigidbody2D.velocity.y, rigidbody2D.velocity.y);
                                    var velocity = rigidbody2D.velocity;
                                    velocity.y = fallSpeed;
                                    rigidbody2D.velocity = velocity;
                                }
                                if (syrupState < 2 && burnState == 0)
                                {
                                    // The wet stab clip is used when wet, syrup-coated at level 1
                                    // or butter-soaked.
                                    stateSnd.clip = !(waterState > 0 || syrupState == 1 || butterSoaked)
                                        ? stabClip
                                        : stabWetClip;
                                    stateSnd.Play();
                                    stateSnd.pitch = Time.timeScale;
                                    Die(4);
                                }
                                else if (syrupState > 1)
                                {
                                    syrupCrack = 3;
                                    // Hardened or burnt characters survive: they lose a level and
                                    // set the crusher's cancel flag.
                                    crusher.GetComponent<CrusherScript>().cancel = true;
                                }
                                else if (burnState > 0)
                                {
                                    if (burnState == 3)
                                        dustParticles.Play();
                                    else
                                        toastParticles.Play();
                                    if (!onFire)
                                        burnState = Mathf.Max(burnState - 1, 0);
                                    stateSnd.clip = stabToastClip;
                                    stateSnd.Play();
                                    stateSnd.pitch = Time.timeScale;
                                    crusher.GetComponent<CrusherScript>().cancel = true;
                                }
                            }
    }

    /// <summary>
    /// Entering a trigger sets the contact flags for its layer; each liquid clears the other liquid
    /// contacts and the fire, and the splash effects run only on first entry.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 14 && !dead)
        {
            syrup = true;
            // Only the tagged syrup trigger counts as being inside syrup; the splash sits 2.35
            // above the trigger's origin.
            if (trig.tag == "syrup")
            {
                if (!inSyrup)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = stepDustSyrupColor;
                    landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                    syrupParticles.Play();
                    splashSnd.transform.position = transform.position;
                    splashSnd.Play();
                    splashSnd.pitch = Time.timeScale;
                }
                inSyrup = true;
                onFire = false;
                inButter = false;
                water = false;
                burning = false;
            }
        }
        if (trig.gameObject.layer == 15 && !dead)
        {
            butter = true;
            if (trig.tag == "butter")
            {
                // The splash sound plays for any new butter entry except burning butter.
                if (!inButter && !trig.GetComponent<ButterScript>().onFire)
                {
                    splashSnd.transform.position = transform.position;
                    splashSnd.Play();
                    splashSnd.pitch = Time.timeScale;
                }
                // A burning character does not enter butter: butterObj and inButter stay unset.
                if (!onFire)
                {
                    butterObj = trig.gameObject;
                    if (!inButter)
                    {
                        landDust.enabled = true;
                        landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                        landDust.GetComponent<SpriteRenderer>().color = stepDustButterColor;
                        landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                        butterParticles.Play();
                    }
                    water = false;
                    inSyrup = false;
                    // Burning butter ignites the character unless hardened, sets burnState 3 and
                    // removes butter, syrup and water levels, without setting inButter.
                    if (trig.GetComponent<ButterScript>().onFire && syrupState < 2)
                    {
                        if (!onFire)
                        {
                            onFire = true;
                            flameScaleExtra = 0.2f;
                            stateSnd.clip = onFireClip;
                            stateSnd.Play();
                            stateSnd.pitch = Time.timeScale;
                        }
                        burnState = 3;
                        butterSoaked = false;
                        butterGate = null;
                        syrupState = 0;
                        waterState = 0;
                    }
                    else
                        inButter = true;
                }
            }
        }
        if (trig.gameObject.layer == 4 && !dead)
        {
            // Rain triggers wet the character without splash effects.
            if (!water && trig.tag != "rain")
            {
                landDust.enabled = true;
                landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                landDust.GetComponent<SpriteRenderer>().color = stepDustWaterColor;
                landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                waterParticles.Play();
                splashSnd.transform.position = transform.position;
                splashSnd.Play();
                splashSnd.pitch = Time.timeScale;
            }
            water = true;
            inButter = false;
            inSyrup = false;
            onFire = false;
            burning = false;
            // A WaterScript on the trigger supplies the current that FixedUpdate applies.
            if (trig.GetComponent<WaterScript>())
                flow = trig.GetComponent<WaterScript>().flow;
        }
        if (trig.gameObject.layer == 17 && !dead)
        {
            // A butter-soaked character ignites at once in heat; otherwise burning starts and
            // waits for burnTime to reach a full period.
            if (butterSoaked)
            {
                if (!onFire)
                {
                    onFire = true;
                    flameScaleExtra = 0.2f;
                    stateSnd.clip = onFireClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale;
                }
                burnState = 3;
                butterSoaked = false;
                butterGate = null;
                butter = false;
            }
            else
            {
                burning = true;
                // -1 holds the burn countdown off until the trigger is left.
                endBurnTimer = -1;
                burnObj = trig.gameObject;
                // A torch starts burnTime at 30 or keeps a higher value, shortening the first
                // period to 21 steps at fixedDelta 1.
                if (trig.tag == "torch")
                    burnTime = Mathf.Max(burnTime, (float)30);
            }
            water = false;
            inButter = false;
            inSyrup = false;
        }
        // Gate contact counts only while butter-soaked; the enter sound plays on first contact,
        // pitch from speed (8 gives 0.8, clamped 0.4 to 1.5) and volume capped at 1.
        if (trig.gameObject.layer == 19 && butterSoaked && !dead)
        {
            if (!butterGate)
            {
                butterGateSnd.clip = butterGateEnterClip;
                butterGateSnd.Play();
                butterGateSnd.pitch = Mathf.Clamp(rigidbody2D.velocity.magnitude * 0.1f, 0.4f, 1.5f) * Time.timeScale;
                butterGateSnd.volume = Mathf.Clamp01(butterGateSnd.pitch);
            }
            butterGate = trig.transform;
        }
        if (trig.gameObject.layer == 23 && !dead)
            Die(5);
        // Entering a bowl trigger starts mixing once per level, only while alive and not already
        // mixing or done.
        if (trig.tag == "bowl" && !ControlScript.mixing && !ControlScript.mixingDone && !dead)
            ControlScript.mixing = true;
        // The zone level is syrupState, or 1 at burnState 2, otherwise 0; any level below 4 enters
        // the tree, so only syrupState 4 is kept out.
        if (trig.tag == "tree zone" && (syrupState > 0
            ? syrupState
            : (burnState == 2
                ? 1
                : 0
                )
            ) < 4 && !dead)
            inTree = true;
        // Tutorial objects are shown while inside their trigger and hidden on exit.
        if (trig.tag == "tutorial")
            trig.GetComponent<TutorialObject>().show = true;
    }

    /// <summary>
    /// Mirrors OnTriggerEnter2D: leaving a trigger clears its contact flag and plays the exit
    /// splash when the matching inside flag was set.
    /// </summary>
    public virtual void OnTriggerExit2D(Collider2D trig)
    {
        if (trig.gameObject.layer == 14 && !dead)
        {
            // Leaving any layer 14 trigger clears syrup, even if another syrup trigger is still
            // touched; only the tagged one clears inSyrup.
            syrup = false;
            if (trig.tag == "syrup")
            {
                if (inSyrup)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = stepDustSyrupColor;
                    landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                    syrupParticles.Play();
                    leaveWaterSnd.transform.position = transform.position;
                    leaveWaterSnd.Play();
                    leaveWaterSnd.pitch = Time.timeScale;
                }
                inSyrup = false;
            }
        }
        if (trig.gameObject.layer == 15 && !dead)
        {
            // Butter-soaked characters keep butter after leaving.
            if (!butterSoaked)
                butter = false;
            if (trig.tag == "butter" && !dead)
            {
                butterObj = null;
                if (inButter)
                {
                    landDust.enabled = true;
                    landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                    landDust.GetComponent<SpriteRenderer>().color = stepDustButterColor;
                    landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                    butterParticles.Play();
                    leaveWaterSnd.transform.position = transform.position;
                    leaveWaterSnd.Play();
                    leaveWaterSnd.pitch = Time.timeScale;
                }
                inButter = false;
            }
        }
        // Leaving water clears water and flow even after death.
        if (trig.gameObject.layer == 4)
        {
            if (water && trig.tag != "rain" && !dead)
            {
                landDust.enabled = true;
                landDust.GetComponent<AnimateSprite>().spriteIndex = 0;
                landDust.GetComponent<SpriteRenderer>().color = stepDustWaterColor;
                landDust.transform.position = new Vector3(transform.position.x, trig.transform.position.y + 2.35f, landDust.transform.position.z);
                waterParticles.Play();
                leaveWaterSnd.transform.position = transform.position;
                leaveWaterSnd.Play();
                leaveWaterSnd.pitch = Time.timeScale;
            }
            water = false;
            flow = Vector2.zero;
        }
        // Leaving heat allows two more units of burning before FixedUpdate clears the flag.
        if (trig.gameObject.layer == 17 && !dead)
            endBurnTimer = 2;
        // The exit sound plays only when a gate was held, and then the gate is released.
        if (trig.gameObject.layer == 19 && butterGate && !dead)
        {
            if (butterGate)
            {
                butterGateSnd.clip = butterGateExitClip;
                butterGateSnd.Play();
            }
            butterGate = null;
        }
        // Leaving a tree zone clears inTree at once.
        if (trig.tag == "tree zone")
            inTree = false;
        if (trig.tag == "tutorial")
            trig.GetComponent<TutorialObject>().show = false;
    }

    // Death codes that callers name: a squashing trap is the crush death.
    public static class Cause { public const int squashed = 4; }

    /// <summary>
    /// Ends the run once: dead guards the effects, so later calls only clear inTree. Types from the
    /// code: 0 ashes, 1 soggy pieces, 2 splash only, 3 angel, 4 crush, 5 fall sound, 6 slices; each
    /// sets reloadTime when loading is done.
    /// </summary>
    public virtual void Die(int type)
    {
        inTree = false;
        if (!dead)
        {
            dead = true;
            onFire = false;
            ConstantScript.deaths++;
            // The ash body hides, turns kinematic and loses its collider but stays active; Update
            // switches it off when the flame has faded.
            if (type == 0)
            {
                ashes.position = transform.position;
                ashes.gameObject.SetActive(true);
                ashes.GetComponent<ParticleSystem>()
                .Play();
                ashes.GetComponent<AudioSource>().Play();
                ashes.GetComponent<AudioSource>().pitch = Time.timeScale;
                // Every piece starts with the body's velocity so the remains carry the motion.
                var pieces = ashes.GetComponentsInChildren<Rigidbody2D>();
                for (var index = 0; index < pieces.Length; index++)
                {
                    pieces[index].velocity = rigidbody2D.velocity;
                }
                rend.enabled = false;
                rigidbody2D.isKinematic = true;
                collider2D.enabled = false;
                if (ConstantScript.loadDone)
                    ControlScript.reloadTime = 3000;
            }
            else if (type == 1)
            {
                // The soggy death also switches the object off at once, so Update and FixedUpdate
                // stop running for it.
                soggy.position = transform.position;
                soggy.gameObject.SetActive(true);
                soggy.GetComponent<ParticleSystem>()
                .Play();
                soggy.GetComponent<AudioSource>().Play();
                soggy.GetComponent<AudioSource>().pitch = Time.timeScale;
                var pieces = soggy.GetComponentsInChildren<Rigidbody2D>();
                for (var index = 0; index < pieces.Length; index++)
                {
                    pieces[index].velocity = rigidbody2D.velocity;
                }
                rend.enabled = false;
                rigidbody2D.isKinematic = true;
                collider2D.enabled = false;
                gameObject.SetActive(false);
                if (ConstantScript.loadDone)
                    ControlScript.reloadTime = 3000;
            }
            else if (type == 2)
            {
                // Only one coating's particles burst here, with water checked first.
                if (waterState > 0)
                {
                    waterParticles.startSpeed = 10;
                    waterParticles.emissionRate = 100;
                    waterParticles.Play();
                }
                else if (butterSoaked)
                {
                    butterParticles.startSpeed = 10;
                    butterParticles.emissionRate = 100;
                    butterParticles.Play();
                }
                else if (syrupState == 1)
                {
                    syrupParticles.startSpeed = 10;
                    syrupParticles.emissionRate = 100;
                    syrupParticles.Play();
                }
                if (ConstantScript.loadDone)
                    ControlScript.reloadTime = 1000;
            }
            else if (type == 3)
            {
                // The angel death keeps the body and its physics running; only the collider is
                // removed, and FixedUpdate turns the motion into hovering.
                angelDeath = true;
                collider2D.enabled = false;
                if (ConstantScript.loadDone)
                    ControlScript.reloadTime = 3000;
            }
            else
            {
                if (type == 4)
                {
                    // Layer 22 stops colliding with the character's layer globally; Main turns it
                    // back on.
                    Physics2D.IgnoreLayerCollision(8, 22, true);
                    var stopX = 0;
                    var velocity = rigidbody2D.velocity;
                    velocity.x = stopX;
                    rigidbody2D.velocity = velocity;
                    // crushDeath makes Update show the crush sprite and blocks jumping; horizontal
                    // speed is zeroed and the bursts of up to three coatings play.
                    crushDeath = true;
                    if (waterState > 0)
                    {
                        waterParticles.startSpeed = 10;
                        waterParticles.emissionRate = 100;
                        waterParticles.Play();
                    }
                    if (butterSoaked)
                    {
                        butterParticles.startSpeed = 10;
                        butterParticles.emissionRate = 100;
                        butterParticles.Play();
                    }
                    if (syrupState == 1)
                    {
                        syrupParticles.startSpeed = 10;
                        syrupParticles.emissionRate = 100;
                        syrupParticles.Play();
                    }
                    syrupState = 0;
                    waterState = 0;
                    butterSoaked = false;
                    if (ConstantScript.loadDone)
                        ControlScript.reloadTime = 3000;
                }
                else if (type == 5)
                {
                    stateSnd.clip = fallClip;
                    stateSnd.Play();
                    stateSnd.pitch = Time.timeScale * UnityEngine.Random.Range(0.9f, 1.1f);
                    if (ConstantScript.loadDone)
                        ControlScript.reloadTime = 500;
                }
                else if (type == 6)
                {
                    slices.position = transform.position;
                    slices.gameObject.SetActive(true);
                    slices.GetComponent<AudioSource>().clip = !(waterState > 0 || syrupState == 1 || butterSoaked)
                        ? sliceClip
                        : sliceWetClip;
                    slices.GetComponent<AudioSource>().Play();
                    slices.GetComponent<AudioSource>().pitch = Time.timeScale;
                    var pieces = slices.GetComponentsInChildren<Rigidbody2D>();
                    for (var index = 0; index < pieces.Length; index++)
                    {
                        pieces[index].velocity = rigidbody2D.velocity;
                        // Slices start with the body's velocity and a random spin between −200 and
                        // 200.
                        pieces[index].angularVelocity = UnityEngine.Random.Range(-200, 200);
                    }
                    rend.enabled = false;
                    rigidbody2D.isKinematic = true;
                    collider2D.enabled = false;
                    if (waterState > 0)
                    {
                        waterParticles.startSpeed = 10;
                        waterParticles.emissionRate = 100;
                        waterParticles.Play();
                    }
                    if (butterSoaked)
                    {
                        butterParticles.startSpeed = 10;
                        butterParticles.emissionRate = 100;
                        butterParticles.Play();
                    }
                    if (syrupState == 1)
                    {
                        syrupParticles.startSpeed = 10;
                        syrupParticles.emissionRate = 100;
                        syrupParticles.Play();
                    }
                    if (ConstantScript.loadDone)
                        ControlScript.reloadTime = 2000;
                }
            }
            // All material levels and contact flags are cleared after the type-specific effects,
            // so those effects still see the levels at the time of death.
            syrupState = 0;
            waterState = 0;
            burnState = 0;
            butterSoaked = false;
            water = false;
            butter = false;
            inButter = false;
            syrup = false;
            inSyrup = false;
            burning = false;
            // The detached dust objects are switched off, since Main unparents them and they would
            // otherwise stay in the scene.
            if (stepDust0)
                stepDust0.SetActive(false);
            if (stepDust1)
                stepDust1.SetActive(false);
            if (landDust)
                landDust.gameObject.SetActive(false);
            if (wallSlideDust0)
                wallSlideDust0.SetActive(false);
            if (wallSlideDust1)
                wallSlideDust1.SetActive(false);
            if (wallJumpDust)
                wallJumpDust.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Main unparents the flame and dust helpers, so they are not destroyed with the character's
    /// hierarchy; this destroys them with it.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (flame)
            Destroy(flame.gameObject);
        if (stepDust0)
            Destroy(stepDust0);
        if (stepDust1)
            Destroy(stepDust1);
        if (landDust)
            Destroy(landDust.gameObject);
        if (wallSlideDust0)
            Destroy(wallSlideDust0);
        if (wallSlideDust1)
            Destroy(wallSlideDust1);
        if (wallJumpDust)
            Destroy(wallJumpDust.gameObject);
    }

    /// <summary>
    /// Sets up the collider references and detaches the helpers; FixedUpdate needs boxCol from here
    /// for its overlap tests.
    /// </summary>
    public virtual void Main()
    {
        boxCol = GetComponent<BoxCollider2D>();
        polyCol = GetComponent<PolygonCollider2D>();
        // Detached helpers keep world positions, so the character's flips and squash scaling do
        // not move or mirror them.
        flame.parent = null;
        stepDust0.transform.parent = null;
        stepDust1.transform.parent = null;
        stepDust0.GetComponent<SpriteRenderer>().color = stepDustColor;
        stepDust1.GetComponent<SpriteRenderer>().color = stepDustColor;
        landDust.transform.parent = null;
        wallSlideDust0.transform.parent = null;
        wallSlideDust1.transform.parent = null;
        wallJumpDust.transform.parent = null;
        cam = ControlScript.camStatic;
        splashSnd.transform.parent = null;
        leaveWaterSnd.transform.parent = null;
        ashes.parent = null;
        soggy.parent = null;
        slices.parent = null;
        // The glow starts fully transparent and fades in from Update.
        var hiddenAlpha = 0;
        var glowColor = glowSprite.color;
        glowColor.a = hiddenAlpha;
        glowSprite.color = glowColor;
        // Turns back on the layer 8 and 22 collision that a crush death switches off, since that
        // Physics2D setting is global and outlives the dead character.
        Physics2D.IgnoreLayerCollision(8, 22, false);
    }
}
