/*
 * Runs a waffle iron that either delivers a character into a level (exit false) or takes one in to
 * finish a level (exit true). Main must run first because it sets randSign, randPos and snd. Start
 * then sets the opening pose, sprites, sounds and hub lock state, and Update animates each frame
 * scaled by ControlScript.delta. An entrance iron grows or descends, plays its frames up to 49,
 * spawns a character and closes. An exit iron bobs in place until OnTriggerEnter2D stores a
 * character in endChar and sets done. Update then pulls that character in, plays the frames
 * backwards, closes the iron and writes the target level, completion and ingredients into
 * ConstantScript.
 */
using Boo.Lang;
using System;
using UnityEngine;

[Serializable]
public class WaffleIronScript : MonoBehaviour
{
	public AnimateSprite rend;
	
	public bool exit;
	
	public bool hidden;
	
	public bool fly;
	
	public bool otherSpawn;
	
	public GameObject character;
	
	public GameObject friend;
	
	public Sprite[] waffleSprites;
	
	public Sprite[] friendSprites;
	
	/// <summary>
	/// Character taken in by an exit iron. It is set only in OnTriggerEnter2D, and Update pulls it
	/// toward the iron.
	/// </summary>
	private Transform endChar;
	
	/// <summary>
	/// For an entrance iron, set once the character has been spawned. For an exit iron, set once a
	/// character has been taken in.
	/// </summary>
	private bool done;
	
	/// <summary>
	/// Exit iron only: set when the reversed animation reaches frame 25, which starts the closing
	/// motion.
	/// </summary>
	private bool exitDone;
	
	/// <summary>
	/// Either 1 or -1 (Mathf.Sign of a sine). It picks the direction of the tilt and of the spin
	/// while closing.
	/// </summary>
	private int randSign;
	
	/// <summary>
	/// Integer from 0 to 9, used as a phase offset so that idle exit irons do not bob in step.
	/// </summary>
	private float randPos;
	
	[NonSerialized]
	public AudioSource snd;
	
	public AudioClip openClip;
	
	public AudioClip openFlyClip;
	
	public AudioClip closeClip;
	
	public AudioClip closeFlyClip;
	
	public AudioClip endClip;
	
	public AudioClip steamClip;
	
	public ParticleSystem steamParticles;
	
	public ParticleSystem steamParticles2;
	
	public AudioSource endSnd;
	
	public AudioClip[] endClips;
	
	public string targetLevel;
	
	public int levelIndex;
	
	public int unlockLevel;
	
	public SpriteRenderer lockedBack;
	
	public SpriteRenderer[] hubIngredients;
	
	/// <summary>
	/// True for a hub exit iron whose unlockLevel is not yet completed.
	/// </summary>
	private bool locked;
	
	public GameObject ingredientSongPrefab;
	
	public virtual void Start()
	{
		// Friend sprites are used when exactly one of isFriend and otherSpawn is true.
		if (ConstantScript.isFriend && !otherSpawn || !ConstantScript.isFriend && otherSpawn)
		{
			for (int i = 0; i < waffleSprites.Length; i++)
			{
				rend.sprites[i] = friendSprites[i];
			}
		}
		// Entrance and hidden irons start out of sight. Non-hidden flying ones start 50 units up,
		// and the rest start at zero scale with a tilt.
		if (hidden || !exit)
		{
			if (fly && !hidden)
			{
				Vector3 localPosition = rend.transform.localPosition;
				localPosition.y = 50;
				rend.transform.localPosition = localPosition;
			}
			else
			{
				Vector3 localScale = rend.transform.localScale;
				localScale.x = 0;
				rend.transform.localScale = localScale;
				Vector3 localScale2 = rend.transform.localScale;
				localScale2.y = 0;
				rend.transform.localScale = localScale2;
				Vector3 localEulerAngles = rend.transform.localEulerAngles;
				// For example, a randSign of -1 gives a tilt of -60 degrees, which Update eases
				// back to 0.
				localEulerAngles.z = 60 * randSign;
				rend.transform.localEulerAngles = localEulerAngles;
			}
		}
		// Entrance irons cannot be triggered. They start on frame 25, and Update only advances
		// frames once the iron is fully open.
		if (!exit)
		{
			GetComponent<BoxCollider2D>().enabled = false;
			rend.spriteIndex = 25;
			// The camera centres on the iron, except for the second character's spawner.
			if ((bool)ControlScript.camStatic && !otherSpawn)
			{
				Vector3 position = ControlScript.camStatic.position;
				position.x = base.transform.position.x;
				ControlScript.camStatic.position = position;
				Vector3 position2 = ControlScript.camStatic.position;
				position2.y = base.transform.position.y;
				ControlScript.camStatic.position = position2;
			}
			snd.clip = (fly ? openFlyClip : openClip);
			snd.Play();
			snd.pitch = Time.timeScale;
			// On returning to the hub, the entrance iron moves to the position recorded when a
			// level was entered. The camera y sits 1 above it, clamped to the range 0 to 170, so
			// an iron at y 175 gives 170.
			if ((Application.loadedLevelName == "hub") && !otherSpawn)
			{
				Vector3 position3 = base.transform.position;
				position3.x = ConstantScript.enterLevelPos.x;
				base.transform.position = position3;
				Vector3 position4 = base.transform.position;
				position4.y = ConstantScript.enterLevelPos.y;
				base.transform.position = position4;
				Vector3 position5 = ControlScript.camStatic.position;
				position5.y = Mathf.Clamp(base.transform.position.y + 1, 0, 170);
				ControlScript.camStatic.position = position5;
			}
		}
		else if (!hidden && Application.loadedLevelName != "hub" && Application.loadedLevelName != "menu")
		{
			// The int overload of Random.Range excludes its maximum, so the index stays inside
			// endClips.
			endSnd.clip = endClips[Mathf.RoundToInt((float)UnityEngine.Random.Range(0, endClips.Length))];
			endSnd.Play();
		}
		else if (Application.loadedLevelName == "hub")
		{
			// Level 1 is never locked, because locked keeps its default false.
			if (levelIndex != 1)
			{
				locked = !ConstantScript.completedLevels[unlockLevel];
			}
			// The loop covers every entry except the last. Entry 4 follows finalIngredients
			// instead, and it shows the parent's empty-slot renderer or the icon depending on
			// whether the ingredient is collected.
			for (int i = 0; i < hubIngredients.Length - 1; i++)
			{
				hubIngredients[i].transform.parent.GetComponent<SpriteRenderer>().enabled = !ConstantScript.levelIngredients[levelIndex].ingredients[i];
				hubIngredients[i].enabled = ConstantScript.levelIngredients[levelIndex].ingredients[i];
			}
			hubIngredients[4].transform.parent.GetComponent<SpriteRenderer>().enabled = !ConstantScript.finalIngredients[levelIndex];
			hubIngredients[4].enabled = ConstantScript.finalIngredients[levelIndex];
			if (locked)
			{
				GetComponent<BoxCollider2D>().enabled = false;
				rend.spriteIndex = 24;
			}
		}
		// The second-character spawner stays active only once finalIngredients[16] is set.
		if (otherSpawn && !ConstantScript.finalIngredients[16])
		{
			base.gameObject.SetActive(false);
		}
	}
	
	public virtual void Update()
	{
		if (!exit)
		{
			endSnd.enabled = false;
			// While opening, a flying iron drops at 0.1 per delta until it is below 2, then at
			// 0.01, and stops at 0. Other irons grow to scale 1 and untilt.
			if (!done)
			{
				if (fly)
				{
					Vector3 localPosition = rend.transform.localPosition;
					localPosition.y = Mathf.Max(0, localPosition.y - ((localPosition.y >= 2) ? 0.1f : 0.01f) * ControlScript.delta);
					rend.transform.localPosition = localPosition;
				}
				else
				{
					Vector3 localScale = rend.transform.localScale;
					localScale.x = Mathf.Min(1, localScale.x + 0.003f * ControlScript.delta);
					rend.transform.localScale = localScale;
					Vector3 localScale2 = rend.transform.localScale;
					localScale2.y = Mathf.Min(1, localScale2.y + 0.005f * ControlScript.delta);
					rend.transform.localScale = localScale2;
					Vector3 localEulerAngles = rend.transform.localEulerAngles;
					localEulerAngles.z = Mathf.LerpAngle(localEulerAngles.z, 0, 0.01f * ControlScript.delta);
					rend.transform.localEulerAngles = localEulerAngles;
				}
			}
			else if (rend.spriteIndex == 24)
			{
				// The close sound starts on the first closing frame, while the iron is still fully
				// grown or still on the ground.
				if ((rend.transform.localScale.y == 1 && !fly) || (rend.transform.localPosition.y == 0 && fly))
				{
					snd.clip = (fly ? closeFlyClip : closeClip);
					snd.Play();
					snd.pitch = Time.timeScale;
				}
				rend.spriteSpeed = 0;
				if (fly)
				{
					Vector3 localPosition2 = rend.transform.localPosition;
					localPosition2.y = localPosition2.y + ((localPosition2.y >= 2) ? 0.1f : 0.01f) * ControlScript.delta;
					rend.transform.localPosition = localPosition2;
				}
				else
				{
					Vector3 localScale3 = rend.transform.localScale;
					localScale3.x = Mathf.Max(0, localScale3.x - 0.004f * ControlScript.delta);
					rend.transform.localScale = localScale3;
					Vector3 localScale4 = rend.transform.localScale;
					localScale4.y = Mathf.Max(0, localScale4.y - 0.003f * ControlScript.delta);
					rend.transform.localScale = localScale4;
					Vector3 localEulerAngles2 = rend.transform.localEulerAngles;
					localEulerAngles2.z = localEulerAngles2.z + 0.5f * randSign * ControlScript.delta;
					rend.transform.localEulerAngles = localEulerAngles2;
				}
				// Once the iron has shrunk to zero or risen above 50 it is hidden. It is destroyed
				// only after both steam systems stop, so the steam can finish playing.
				if (rend.transform.localScale.y == 0 || rend.transform.localPosition.y > 50)
				{
					rend.enabled = false;
					if (!steamParticles.isPlaying && !steamParticles2.isPlaying)
					{
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}
			}
			// Frames advance only once the iron is fully open and, if it flies, has landed.
			if (rend.transform.localScale.x == 1 && !done && (!fly || (fly && rend.transform.localPosition.y == 0)))
			{
				rend.spriteSpeed = 10;
				// The isPlaying check makes steam and its sound start once after frame 26, not on
				// every frame.
				if (rend.spriteIndex > 26 && !steamParticles.isPlaying)
				{
					steamParticles.Play();
					steamParticles2.Play();
					snd.clip = steamClip;
					snd.Play();
					snd.pitch = Time.timeScale;
				}
				// At frame 49 a character appears 1 unit above the iron, pulled forward 0.05 in z
				// in the hub. Resetting to frame 0 and setting done leads into the closing branch.
				if (rend.spriteIndex == 49)
				{
					if (otherSpawn)
					{
						// The second-character spawner makes whichever character the player is not
						// using, marks it idle, and registers it as waffle or friend without
						// changing playerStatic.
						GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(ConstantScript.isFriend ? character : friend, base.transform.TransformPoint(0, 1, (Application.loadedLevelName == "hub") ? -0.05f : 0), Quaternion.identity);
						spawned.GetComponent<CharacterScript>().idle = true;
						if (ConstantScript.isFriend)
						{
							ControlScript.waffle = spawned.transform;
						}
						else
						{
							ControlScript.friend = spawned.transform;
						}
						rend.spriteIndex = 0;
						done = true;
					}
					else
					{
						GameObject player = (GameObject)UnityEngine.Object.Instantiate(ConstantScript.isFriend ? friend : character, base.transform.TransformPoint(0, 1, (Application.loadedLevelName == "hub") ? -0.05f : 0), Quaternion.identity);
						ControlScript.playerStatic = player.transform;
						if (ConstantScript.isFriend)
						{
							ControlScript.friend = player.transform;
						}
						else
						{
							ControlScript.waffle = player.transform;
						}
						rend.spriteIndex = 0;
						done = true;
					}
				}
			}
		}
		else
		{
			endSnd.pitch = Time.timeScale;
			if (done)
			{
				if (Application.loadedLevelName == "hub")
				{
					// Records the side and height of the hub exit. For example, an iron at x -3, y
					// 40 stores (-8, 40), which Start reads when the player comes back to the hub.
					ConstantScript.enterLevelPos = new Vector2(Mathf.Sign(base.transform.position.x) * 8, base.transform.position.y);
				}
				// The end music fades out by 0.2% of its remaining volume per delta.
				endSnd.volume = Mathf.Lerp(endSnd.volume, 0, 0.002f * ControlScript.delta);
				if (!exitDone)
				{
					Vector3 localScale5 = rend.transform.localScale;
					localScale5.x = Mathf.Min(1, localScale5.x + 0.003f * ControlScript.delta);
					rend.transform.localScale = localScale5;
					Vector3 localScale6 = rend.transform.localScale;
					localScale6.y = Mathf.Min(1, localScale6.y + 0.005f * ControlScript.delta);
					rend.transform.localScale = localScale6;
					Vector3 localEulerAngles = rend.transform.localEulerAngles;
					localEulerAngles.z = Mathf.LerpAngle(localEulerAngles.z, 0, 0.01f * ControlScript.delta);
					rend.transform.localEulerAngles = localEulerAngles;
				}
				// The captured character moves 1% of the remaining distance per delta toward the
				// point 1 unit above the iron.
				if ((bool)endChar)
				{
					Vector3 position = endChar.position;
					position.x = Mathf.Lerp(position.x, base.transform.TransformPoint(0f, 1f, 0f).x, 0.01f * ControlScript.delta);
					endChar.position = position;
					Vector3 position2 = endChar.position;
					position2.y = Mathf.Lerp(position2.y, base.transform.TransformPoint(0f, 1f, 0f).y, 0.01f * ControlScript.delta);
					endChar.position = position2;
					// The following steps run only after the character is within 0.1 on both axes
					// and before the closing starts.
					if (!(Mathf.Abs(endChar.position.x - base.transform.TransformPoint(0f, 1f, 0f).x) >= 0.1f) && !(Mathf.Abs(endChar.position.y - base.transform.TransformPoint(0f, 1f, 0f).y) >= 0.1f) && !exitDone)
					{
						// The animation jumps to frame 49 and plays backwards at speed -10. The
						// first frame below 49 hides the character and plays the end clip.
						if (rend.spriteIndex == 0)
						{
							rend.spriteIndex = 49;
						}
						if (rend.spriteIndex < 49 && endChar.gameObject.activeSelf)
						{
							endChar.gameObject.SetActive(false);
							snd.clip = endClip;
							snd.Play();
							snd.pitch = Time.timeScale;
						}
						rend.spriteSpeed = -10;
						// Reaching frame 25 again ends the reverse animation and starts the
						// closing.
						if (rend.spriteIndex == 25)
						{
							exitDone = true;
							rend.spriteSpeed = 0;
						}
					}
					if (exitDone)
					{
						// A flying iron plays its close sound while it is still below 2, and the
						// clip check stops it from restarting each frame.
						if ((rend.transform.localScale.y == 1 && !fly) || (!(rend.transform.localPosition.y >= 2) && snd.clip != closeFlyClip && fly))
						{
							snd.clip = (fly ? closeFlyClip : closeClip);
							snd.Play();
							snd.pitch = Time.timeScale;
						}
						if (fly)
						{
							Vector3 localPosition = rend.transform.localPosition;
							localPosition.y = localPosition.y + ((localPosition.y >= 2) ? 0.1f : 0.01f) * ControlScript.delta;
							rend.transform.localPosition = localPosition;
						}
						else
						{
							Vector3 localScale7 = rend.transform.localScale;
							localScale7.x = Mathf.Max(0, localScale7.x - 0.004f * ControlScript.delta);
							rend.transform.localScale = localScale7;
							Vector3 localScale8 = rend.transform.localScale;
							localScale8.y = Mathf.Max(0, localScale8.y - 0.003f * ControlScript.delta);
							rend.transform.localScale = localScale8;
							Vector3 localEulerAngles2 = rend.transform.localEulerAngles;
							localEulerAngles2.z = localEulerAngles2.z + 0.5f * randSign * ControlScript.delta;
							rend.transform.localEulerAngles = localEulerAngles2;
						}
						// Once the iron has fully closed or flown away, the next level is
						// requested through ConstantScript unless ControlScript.exitLevel is set.
						if (rend.transform.localScale.y == 0 || rend.transform.localPosition.y > 50)
						{
							if (!ControlScript.exitLevel)
							{
								ConstantScript.fadeBlackTime = 0f;
								ConstantScript.fadeWhiteTime = 314.15927f;
								ConstantScript.loadDone = false;
								ConstantScript.targetLevel = targetLevel;
								UnityEngine.Object.Destroy(base.gameObject);
								// Bonus levels, the hub and the menu do not record completion.
								if (!ControlScript.bonusLevelStatic && Application.loadedLevelName != "hub" && Application.loadedLevelName != "menu")
								{
									ConstantScript.completedLevels[ControlScript.levelIndex] = true;
									for (int i = 0; i < ControlScript.collectedIngredients.Length; i++)
									{
										// Ingredients are merged, so a previously collected
										// ingredient is never cleared by a later run without it.
										if (!ConstantScript.levelIngredients[ControlScript.levelIndex].ingredients[i])
										{
											ConstantScript.levelIngredients[ControlScript.levelIndex].ingredients[i] = ControlScript.collectedIngredients[i];
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				Vector3 localPosition2 = rend.transform.localPosition;
				// Idle exit irons bob by up to 0.1 around y 0. randPos shifts each iron's phase.
				localPosition2.y = Mathf.Sin(Time.time + randPos) * 0.1f;
				rend.transform.localPosition = localPosition2;
			}
		}
		// Locked hub irons get a grey backdrop.
		if ((bool)lockedBack && locked)
		{
			lockedBack.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}
	
	public virtual void OnTriggerEnter2D(Collider2D trig)
	{
		// Only layer 8 objects trigger this, only on exit irons, and only once, because done stays
		// set.
		if (trig.gameObject.layer == 8 && exit && !done)
		{
			// After both loops, the sprites are waffle sprites whenever isFriend is false and
			// friend sprites when isFriend is true and otherSpawn is false.
			if (ConstantScript.isFriend && !otherSpawn || !ConstantScript.isFriend && otherSpawn)
			{
				for (int i = 0; i < waffleSprites.Length; i++)
				{
					rend.sprites[i] = friendSprites[i];
				}
			}
			if (!ConstantScript.isFriend)
			{
				for (int j = 0; j < waffleSprites.Length; j++)
				{
					rend.sprites[j] = waffleSprites[j];
				}
			}
			// Only a body still under physics is taken in. Making it kinematic hands its movement
			// over to the pull in Update.
			if (!trig.rigidbody2D.isKinematic)
			{
				snd.clip = openClip;
				snd.Play();
				snd.pitch = Time.timeScale;
				endChar = trig.transform;
				done = true;
				trig.rigidbody2D.isKinematic = true;
				rend.GetComponent<SpriteRenderer>().enabled = true;
				CharacterScript characterScript = trig.GetComponent<CharacterScript>();
				characterScript.jumpSnd.clip = characterScript.jumpClip;
				characterScript.jumpSnd.Play();
				characterScript.jumpSnd.pitch = 0.5f * Time.timeScale;
				if (characterScript.waterState > 0)
				{
					characterScript.waterParticles.startSpeed = 10f;
					characterScript.waterParticles.emissionRate = 100f;
					characterScript.waterParticles.Play();
					characterScript.leaveWaterSnd.transform.position = trig.transform.position;
					characterScript.leaveWaterSnd.Play();
					characterScript.leaveWaterSnd.pitch = Time.timeScale;
				}
				if (characterScript.butterSoaked)
				{
					characterScript.butterParticles.startSpeed = 10f;
					characterScript.butterParticles.emissionRate = 100f;
					characterScript.butterParticles.Play();
					characterScript.leaveWaterSnd.transform.position = trig.transform.position;
					characterScript.leaveWaterSnd.Play();
					characterScript.leaveWaterSnd.pitch = Time.timeScale;
				}
				if (characterScript.syrupState == 1)
				{
					characterScript.syrupParticles.startSpeed = 10f;
					characterScript.syrupParticles.emissionRate = 100f;
					characterScript.syrupParticles.Play();
					characterScript.leaveWaterSnd.transform.position = trig.transform.position;
					characterScript.leaveWaterSnd.Play();
					characterScript.leaveWaterSnd.pitch = Time.timeScale;
				}
				if (characterScript.syrupState > 1)
				{
					characterScript.syrupBreakParticles.Play();
					characterScript.stateSnd.clip = characterScript.syrupBreakClip;
					characterScript.stateSnd.Play();
					characterScript.stateSnd.pitch = Time.timeScale;
				}
				// burnState 3 gives dust, and other burn states give toast particles.
				if (characterScript.burnState > 0)
				{
					if (characterScript.burnState == 3)
					{
						characterScript.dustParticles.Play();
					}
					else
					{
						characterScript.toastParticles.Play();
					}
					characterScript.stateSnd.clip = characterScript.ashes.GetComponent<AudioSource>().clip;
					characterScript.stateSnd.Play();
					characterScript.stateSnd.pitch = Time.timeScale;
				}
				// The character's status effects are cleared after their leave effects have been
				// played above.
				characterScript.syrupState = 0;
				characterScript.waterState = 0;
				characterScript.burnState = 0;
				characterScript.onFire = false;
				characterScript.butterSoaked = false;
			}
		}
	}
	
	/// <summary>
	/// Start and Update read randSign and snd, so this must run before them.
	/// </summary>
	public virtual void Main()
	{
		randSign = (int)Mathf.Sign(Mathf.Sin(Time.time * 10f));
		randPos = UnityEngine.Random.Range(0, 10);
		snd = rend.GetComponent<AudioSource>();
	}
}
