/*
 * Drives each hazard component through its timed cycle in a small level and checks the player's
 * state after contact. Each test builds its objects inside Level's setup callback and then
 * advances frames with Type. Type's numeric arguments count frames at 60 a second, as the in-test
 * comments tally. Put moves the player, and the asserts read fields of the hazard and of Player.
 * The crusher test moves its crusher itself through Drive and reads the motor speed the crusher
 * script sets through Motor. Every later assertion rests on the exact frame counts before it, so
 * changing one wait shifts the rest.
 */
using UnityEngine;
using Xunit;

public class HazardTests : Small
{
    [Fact]
    public void BurnerAndHotPipesCycleAndABurnerFlameBurnsThePlayerToAshes()
    {
        // Declared outside the callback so the asserts can reach the objects that Level builds.
        BurnerScript burner = null;
        HotPipes pipes = null;
        Level(() =>
        {
            // The burner stands at x 10, the spot where the player is put later.
            burner = Scenes.SpriteChild("burner", null, new Vector3(10, 0.5f, 0)).gameObject.AddComponent<BurnerScript>();
            burner.sprites = Scenes.Sprites(5);
            burner.flame = Scenes.Make("flame", Vector3.zero, burner.transform).transform;
            burner.flameCol = Scenes.Box("flameCol", 9, 0, 11, 4, 17, true).gameObject;
            burner.spark = Scenes.Make("spark", Vector3.zero, burner.transform).transform;
            burner.burnSnap = Snd(burner.gameObject);
            burner.burnGas = Snd(burner.flame.gameObject);
            burner.onTime = 400;
            pipes = Snd(Scenes.Make("pipes", new Vector3(-20, 10, 0))).gameObject.AddComponent<HotPipes>();
            pipes.pipes = new[] { Scenes.SpriteChild("pipe", pipes.transform, pipes.transform.position) };
            pipes.hotCols = new[] { Scenes.Box("hot", -21, 9, -19, 11, 17, true).gameObject };
            pipes.steamBurst = Child<ParticleSystem>("steam", pipes.transform);
            Snd(pipes.steamBurst.gameObject);
        });
        // During the first 60 frames the burner has not yet lit its flame collider.
        Type("60");
        Assert.False(burner.flameCol.activeSelf);
        // The player is placed on the burner. After 60 more frames both the pipes and the burner
        // are active.
        Put(10, 1.15f);
        Type("60");
        Assert.True(pipes.hotCols[0].activeSelf && pipes.GetComponent<AudioSource>().isPlaying && pipes.steamBurst.isPlaying);
        Assert.True(burner.flameCol.activeSelf && burner.flame.gameObject.activeSelf && burner.burnGas.isPlaying);
        // One more frame already reports the first burn state in the status text.
        Assert.Contains("burning1", Type("1"));
        Type("60");
        // Frames so far: 60 + 60 + 1 + 60 = 181, about 3 s.
        Assert.True(Player.onFire && Player.burnState == 3);
        Type("20");   // 3.3 s in: the pipes have cooled
        Assert.False(pipes.hotCols[0].activeSelf || pipes.GetComponent<AudioSource>().isPlaying);
        Type("50");   // 4.2 s in: the burner is off, the pipes heat again, the player burns on
        Assert.False(burner.flameCol.activeSelf);
        Assert.True(pipes.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("burning3", Type("1"));
        // The status reports death within 216 more frames, and the ashes object is then active.
        Assert.Contains("dead", Type("216"));
        Assert.True(Player.ashes.gameObject.activeSelf);
    }

    [Fact]
    public void ToasterHoldsAndLaunchesAndAKnifeShakesThenStabsAndSlices()
    {
        ToasterScript toaster = null;
        KnifeStab knife = null;
        Level(() =>
        {
            // The toaster sits at x 12, where the player is put before pressing right.
            toaster = Add<ToasterScript>("toaster", 12, 1);
            toaster.handle = Scenes.Make("handle", Vector3.zero, toaster.transform).transform;
            knife = Add<KnifeStab>("knife", 28, 1.15f, 2, 0.5f, 27, false);
            Snd(knife.gameObject);
            knife.direction = new Vector2(1, 0);
            knife.distance = 4;
        });
        Type("60");
        Put(12, 1.15f);
        // Two idle frames, then five frames pressing right. The toaster holds the player, so x
        // stays at 12 to one decimal while the handle sinks below its rest.
        Type("2", "right 5");
        Assert.True(Player.toasting && toaster.handle.localPosition.y < 0);
        Assert.Equal(12, ControlScript.playerStatic.position.x, 1);
        // After 15 more frames toasting has ended and the player has been thrown above y 3.
        Type("15");
        Assert.False(Player.toasting);
        Assert.True(ControlScript.playerStatic.position.y > 3);

        // The player is moved to x 33, ahead of the knife at x 28, which travels 4 units along +x.
        Put(33, 1.15f);
        Type("60");   // the knife's 300 ticks of pause end in a shake
        Assert.NotEqual(28, knife.transform.position.x);
        Assert.True(knife.GetComponent<AudioSource>().loop);
        // The stab has not landed one frame after the shake, but it lands within 50 frames more.
        Assert.DoesNotContain("dead", Type("1"));
        Assert.Contains("dead", Type("50"));
        Assert.True(Player.slices.gameObject.activeSelf);
    }

    // The slider joint's motor is not modelled: the crusher is moved at the speed its motor's sign asks for, between y 1 and 5.
    static void Drive(CrusherScript c, int frames)
    {
        for (var f = 0; f < frames; f++)
        {
            var y = c.transform.position.y;
            // Worked case: a negative motor speed at y 3 gives -10 a second, so one frame moves y
            // by -10/60, about -0.17. At y 1 the speed is 0 and the crusher rests.
            var v = c.GetComponent<SliderJoint2D>().motor.motorSpeed < 0 ? (y > 1 ? -10 : 0) : (y < 5 ? 10 : 0);
            // The velocity is set alongside the position so that anything reading the body's
            // velocity sees motion that matches the position step.
            c.rigidbody2D.velocity = new Vector2(0, v);
            // The clamp keeps the crusher between y 1 and 5 even when a step would overshoot.
            c.transform.position = new Vector3(c.transform.position.x, Mathf.Clamp(y + v / 60f, 1, 5), 0);
            // The frame runs after the move, so the crusher script reacts to the new position.
            Type("1");
        }
    }

    static float Motor(CrusherScript c) => c.GetComponent<SliderJoint2D>().motor.motorSpeed;

    [Fact]
    public void CrusherDrivesDownOnAStillPlayerAndCrushesItAndATrapperSquashes()
    {
        CrusherScript crusher = null, auto = null;
        CrushTrigger trigger = null;
        Level(() =>
        {
            // Two crushers are built: the one under test at x 14 and one at x 30. Drive never
            // moves the second; it is checked only through its motor.
            foreach (var c in new[] { crusher = Add<CrusherScript>("crusher", 14, 5, 4, 2, 22, false), auto = Add<CrusherScript>("auto", 30, 10, 2, 2, 22, false) })
            {
                // Kinematic, so physics does not move the body while Drive places it.
                c.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
                c.gameObject.AddComponent<SliderJoint2D>();
                Snd(c.gameObject);
                c.particlesLeft = c.particlesRight = Child<ParticleSystem>("dust", c.transform);
                c.downClip = Scenes.Clip("down");
            }
            // With autoCrush off, this crusher's stroke below starts from the player standing in
            // the trigger.
            crusher.autoCrush = false;
            trigger = Add<CrushTrigger>("crush trigger", 14, 1, 4, 2);
            Snd(trigger.gameObject);
            trigger.yumClip = Scenes.Clip("yum");
            trigger.crusher = crusher;
        });
        Drive(crusher, 30);
        Assert.Equal(5000, Motor(auto));   // sin(t * 2) above 0
        // After 30 frames t is about 0.5 s and sin(1.0) > 0. After 100 frames t is about 1.67 s
        // and sin(3.33) < 0, so the auto crusher's motor has flipped.
        Drive(crusher, 70);
        Assert.Equal(-5000, Motor(auto));
        Put(14, 1.15f);
        // Seventeen frames with the player in the trigger: the trigger plays its yum clip while
        // the crusher still holds up.
        Drive(crusher, 17);
        Assert.Same(trigger.yumClip, trigger.GetComponent<AudioSource>().clip);
        Assert.Equal(5000, Motor(crusher));
        Drive(crusher, 6);   // 30 ticks after the player stayed, the crusher is asked down
        Assert.Equal(-5000, Motor(crusher));
        Assert.False(Player.dead);
        // Steps one frame at a time, at most 20, so the check below reads the crusher's height at
        // the frame the player died.
        for (var f = 0; f < 20 && !Player.dead; f++) Drive(crusher, 1);
        Assert.True(Player.crushDeath);
        Assert.InRange(crusher.transform.position.y, 3, 3.4f);
        // Twenty-five frames later the crusher has struck bottom, playing its down clip and dust.
        Drive(crusher, 25);
        Assert.Same(crusher.downClip, crusher.GetComponent<AudioSource>().clip);
        Assert.True(crusher.particlesLeft.isPlaying);
        // Sixty more frames bring it back up to the clamp's top, y 5.
        Drive(crusher, 60);
        Assert.Equal(5, crusher.transform.position.y);
        Drive(crusher, (int) ((4.9f - Time.timeSinceLevelLoad) * 60));   // sin(t * 2) below 0: no stroke on a dead player
        Assert.Equal(5000, Motor(auto));

        TrapperScript trapper = null;
        Level(() =>
        {
            trapper = Scenes.SpriteChild("trapper", null, new Vector3(12, 1, 0)).gameObject.AddComponent<TrapperScript>();
            trapper.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            trapper.gameObject.AddComponent<AnimateSprite>().sprites = Scenes.Sprites(4);
        });
        Type("60");
        Put(12, 1.15f);
        // Two frames on the trapper kill the player as a crush death and set its animation speed
        // to 2.
        Assert.Contains("dead", Type("2"));
        Assert.True(Player.crushDeath);
        Assert.Equal(2, trapper.GetComponent<AnimateSprite>().spriteSpeed);
    }

    [Fact]
    public void TimedSpawnDropsCutleryThatBouncesOffTheGroundOrStabsThePlayer()
    {
        Level(() =>
        {
            var fork = Scenes.Make("fork", Vector3.zero);
            fork.AddComponent<Rigidbody2D>();
            fork.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
            fork.GetComponent<BoxCollider2D>().isTrigger = true;
            var s = fork.AddComponent<SilverwareScript>();
            Snd(fork);
            s.whooshSnd = Snd(Scenes.Make("whoosh", Vector3.zero, fork.transform));
            s.spark = Scenes.SpriteChild("spark", fork.transform, Vector3.zero).gameObject;
            s.spark.AddComponent<AnimateSprite>().sprites = Scenes.Sprites(14);
            s.sparkParticles = Child<ParticleSystem>("sparks", fork.transform);
            // The bounce collider sits above the tip, so the tip reaches a player first.
            var handle = Scenes.Make("handle", new Vector3(0, 1.5f, 0), fork.transform);
            handle.AddComponent<BoxCollider2D>();
            handle.AddComponent<SilverwareScript1>();
            Snd(handle);
            var spawn = Scenes.Make("spawn", new Vector3(16, 20, 0)).AddComponent<TimedSpawn>();
            // The fork becomes a prefab that the spawner copies.
            spawn.obj = Engine.Prefab(fork);
            spawn.delay = 100;
        });
        Type("122");   // 2 s in: a fork fell from the spawner
        // Takes the first SilverwareScript found as the fork under test.
        var first = (SilverwareScript) Object.FindObjectsOfType(typeof(SilverwareScript))[0];
        Assert.True(first.whooshSnd.isPlaying);
        // Fifteen frames later the fork has struck: it spins, gravity is off, sparks play and its
        // spark sprite is detached from it.
        Type("15");
        Assert.True(first.spin && first.rigidbody2D.gravityScale == 0 && first.sparkParticles.isPlaying);
        Assert.Null(first.spark.transform.parent);
        // Thirty frames later it has bounced back above y 5.
        Type("30");
        Assert.True(first.transform.position.y > 5);
        Put(16, 1.15f);
        Player.burnState = 1;                     // toasted: the fork glances off and presses it down
        // Steps until the toast wears off, at most 40 frames, then checks the player is still at
        // its spot and grounded.
        for (var f = 0; f < 40 && Player.burnState > 0; f++) Type("1");
        Assert.Contains(", 1.15) grounded", Type("5"));
        Put(16, 1.15f);
        // Up to 100 frames at the same spot, until a later fork kills the player. At death the
        // reload countdown still reads between 950 and 1000.
        for (var f = 0; f < 100 && !Player.dead; f++) Type("1");
        Assert.InRange(ControlScript.reloadTime, 950, 1000);
        // The stabbing fork is pinned to the player's body by a distance joint.
        var second = Player.stabber.GetComponent<SilverwareScript>();
        Assert.Same(Player.rigidbody2D, second.GetComponent<DistanceJoint2D>().connectedBody);
        Type("30");
        // Thirty frames on, the first fork has been destroyed, and a destroyed Unity object tests
        // false.
        Assert.False(first);
    }
}
