using UnityEngine;
using Xunit;

public class HazardTests : Small
{
    [Fact]
    public void BurnerAndHotPipesCycleAndABurnerFlameBurnsThePlayerToAshes()
    {
        BurnerScript burner = null;
        HotPipes pipes = null;
        Level(() =>
        {
            burner = Scenes.Make("burner", new Vector3(10, 0.5f, 0)).AddComponent<BurnerScript>();
            burner.gameObject.AddComponent<SpriteRenderer>();
            burner.sprites = Scenes.Sprites(5);
            burner.flame = Scenes.Make("flame", burner.transform.position, burner.transform).transform;
            burner.flame.gameObject.SetActive(false);
            burner.flameCol = Scenes.Box("flameCol", 9, 0, 11, 4, 17, true).gameObject;
            burner.spark = Scenes.Make("spark", burner.transform.position, burner.transform).transform;
            burner.spark.gameObject.SetActive(false);
            burner.burnSnap = Snd(burner.gameObject);
            burner.burnGas = Snd(burner.flame.gameObject);
            burner.burnSnapClip = Scenes.Clip("snap");
            burner.burnOnClip = Scenes.Clip("on");
            burner.onTime = 400;

            pipes = Snd(Scenes.Make("pipes", new Vector3(-20, 10, 0))).gameObject.AddComponent<HotPipes>();
            pipes.pipes = new[] { Scenes.SpriteChild("pipe", pipes.transform, pipes.transform.position) };
            pipes.hotCols = new[] { Scenes.Box("hot", -21, 9, -19, 11, 17, true).gameObject };
            pipes.steamBurst = Child<ParticleSystem>("steam", pipes.transform);
            Snd(pipes.steamBurst.gameObject);
        });
        Type("30");
        Assert.Same(burner.burnSnapClip, burner.burnSnap.clip);   // sparks while it opens
        Assert.False(burner.flameCol.activeSelf);
        Type("30");
        Put(10, 1.15f);
        Type("60");
        Assert.True(pipes.hotCols[0].activeSelf && pipes.GetComponent<AudioSource>().isPlaying && pipes.steamBurst.isPlaying);
        Assert.Equal(1, pipes.pipes[0].color.a);
        Assert.True(burner.flameCol.activeSelf && burner.flame.gameObject.activeSelf && burner.burnGas.isPlaying);
        Assert.Contains("burning1", Type("1"));
        Type("60");
        Assert.Equal(3, Player.burnState);
        Assert.True(Player.onFire);
        Type("20");   // 3.3 s in: the pipes have cooled
        Assert.False(pipes.hotCols[0].activeSelf || pipes.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, pipes.pipes[0].color.a);
        Type("50");   // 4.2 s in: the burner is off, the player burns on and the pipes heat again
        Assert.False(burner.flameCol.activeSelf);
        Assert.True(pipes.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("burning3", Type("1"));
        Type("215");
        Assert.Contains("dead", Type("1"));
        Assert.True(Player.ashes.gameObject.activeSelf);
        Assert.Equal(1, ConstantScript.deaths);
    }

    [Fact]
    public void ToasterHoldsAndLaunchesAndAKnifeShakesThenStabsAndSlices()
    {
        ToasterScript toaster = null;
        KnifeStab knife = null;
        Level(() =>
        {
            toaster = Add<ToasterScript>("toaster", 12, 1);
            toaster.handle = Scenes.Make("handle", toaster.transform.position, toaster.transform).transform;
            knife = Add<KnifeStab>("knife", 28, 1.15f, 2, 0.5f, 27, false);
            Snd(knife.gameObject);
            knife.direction = new Vector2(1, 0);
            knife.distance = 4;
            knife.shakeClip = Scenes.Clip("shake");
            knife.stabClip = Scenes.Clip("stab");
        });
        Type("60");
        Put(12, 1.15f);
        Type("2");
        Assert.True(Player.toasting);
        Type("right 5");
        Assert.Equal(12, ControlScript.playerStatic.position.x, 1);
        Assert.True(toaster.handle.localPosition.y < 0);
        Type("15");
        Assert.False(Player.toasting);
        Assert.True(ControlScript.playerStatic.position.y > 3);

        Put(33, 1.15f);
        Type("60");   // 2.3 s in: the knife's 300 ticks of pause end in a shake
        Assert.NotEqual(28, knife.transform.position.x);
        Assert.True(knife.GetComponent<AudioSource>().isPlaying && knife.GetComponent<AudioSource>().loop);
        Assert.DoesNotContain("dead", Type("1"));
        Type("50");
        Assert.Same(knife.stabClip, knife.GetComponent<AudioSource>().clip);
        Assert.Contains("dead", Type("1"));
        Assert.True(Player.slices.gameObject.activeSelf);
        Assert.Equal(16, knife.gameObject.layer);
    }

    // The slider joint's motor is not modelled: the crusher is moved here at the speed its motor's sign asks for, between its ends.
    static void Drive(CrusherScript c, int frames)
    {
        for (var f = 0; f < frames; f++)
        {
            var y = c.transform.position.y;
            var v = c.GetComponent<SliderJoint2D>().motor.motorSpeed < 0 ? (y > 1 ? -10 : 0) : (y < 5 ? 10 : 0);
            c.rigidbody2D.velocity = new Vector2(0, v);
            c.transform.position = new Vector3(c.transform.position.x, Mathf.Clamp(y + v / 60f, 1, 5), 0);
            Type("1");
        }
    }

    [Fact]
    public void CrusherDrivesDownOnAStillPlayerAndCrushesItAndATrapperSquashes()
    {
        CrusherScript crusher = null, auto = null;
        CrushTrigger trigger = null;
        Level(() =>
        {
            foreach (var c in new[] { crusher = Add<CrusherScript>("crusher", 14, 5, 4, 2, 22, false), auto = Add<CrusherScript>("auto", 30, 10, 2, 2, 22, false) })
            {
                c.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
                c.gameObject.AddComponent<SliderJoint2D>();
                Snd(c.gameObject);
                c.particlesLeft = Child<ParticleSystem>("left", c.transform);
                c.particlesRight = Child<ParticleSystem>("right", c.transform);
                c.downClip = Scenes.Clip("down");
                c.upClip = Scenes.Clip("up");
            }
            crusher.autoCrush = false;
            trigger = Add<CrushTrigger>("crush trigger", 14, 1, 4, 2);
            Snd(trigger.gameObject);
            trigger.yumClip = Scenes.Clip("yum");
            trigger.ewClip = Scenes.Clip("ew");
            trigger.crusher = crusher;
        });
        Drive(crusher, 30);
        Assert.Equal(5000, auto.GetComponent<SliderJoint2D>().motor.motorSpeed);   // sin(t * 2) above 0
        Drive(crusher, 70);
        Assert.Equal(-5000, auto.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.Equal(5000, crusher.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Put(14, 1.15f);
        Drive(crusher, 3);
        Assert.Same(trigger.yumClip, trigger.GetComponent<AudioSource>().clip);
        Drive(crusher, 14);
        Assert.Equal(5000, crusher.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Drive(crusher, 6);   // 30 ticks later the crusher is asked down
        Assert.Equal(-5000, crusher.GetComponent<SliderJoint2D>().motor.motorSpeed);
        Assert.False(Player.dead);
        for (var f = 0; f < 20 && !Player.dead; f++) Drive(crusher, 1);
        Assert.True(Player.dead && Player.crushDeath);
        Assert.InRange(crusher.transform.position.y, 3, 3.4f);
        Assert.InRange(ControlScript.reloadTime, 2950, 3000);
        Drive(crusher, 25);
        Assert.Same(crusher.downClip, crusher.GetComponent<AudioSource>().clip);
        Assert.True(crusher.particlesLeft.isPlaying);
        Drive(crusher, 60);
        Assert.Equal(5, crusher.transform.position.y);
        Drive(crusher, (int) ((4.9f - Time.timeSinceLevelLoad) * 60));   // sin(t * 2) below 0 again: the auto crusher no longer comes down on a dead player
        Assert.Equal(5000, auto.GetComponent<SliderJoint2D>().motor.motorSpeed);

        TrapperScript trapper = null;
        Level(() =>
        {
            trapper = Add<TrapperScript>("trapper", 12, 1);
            trapper.gameObject.AddComponent<SpriteRenderer>();
            trapper.gameObject.AddComponent<AnimateSprite>().sprites = Scenes.Sprites(4);
        });
        Type("60");
        Put(12, 1.15f);
        Assert.Contains("dead", Type("2"));
        Assert.True(Player.crushDeath);
        Assert.Equal(2, trapper.GetComponent<AnimateSprite>().spriteSpeed);
    }

    [Fact]
    public void TimedSpawnDropsCutleryThatBouncesOffTheGroundOrStabsThePlayer()
    {
        TimedSpawn spawn = null;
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
            s.spark.SetActive(false);
            s.sparkParticles = Child<ParticleSystem>("sparks", fork.transform);
            // The bounce collider sits 3 above the tip, out of a fall step's 2 units.
            var handle = Scenes.Make("handle", new Vector3(0, 1.5f, 0), fork.transform);
            handle.AddComponent<BoxCollider2D>();
            handle.AddComponent<SilverwareScript1>();
            Snd(handle);
            spawn = Scenes.Make("spawn", new Vector3(16, 20, 0)).AddComponent<TimedSpawn>();
            spawn.obj = Engine.Prefab(fork);
            spawn.delay = 100;
        });
        Type("122");   // 2 s in: a fork fell from the spawner
        var first = Object.FindObjectsOfType(typeof(SilverwareScript))[0] as SilverwareScript;
        Assert.True(first.whooshSnd.isPlaying);
        Type("15");
        Assert.True(first.spin);
        Assert.Equal(0, first.rigidbody2D.gravityScale);
        Assert.Null(first.spark.transform.parent);
        Assert.InRange(first.spark.transform.position.y, -2, 0);
        Assert.True(first.sparkParticles.isPlaying && first.GetComponentsInChildren<SilverwareScript1>()[0].GetComponent<AudioSource>().isPlaying);
        Type("30");
        Assert.True(first.transform.position.y > 5);
        Put(16, 1.15f);
        for (var f = 0; f < 40 && !Player.dead; f++) Type("1");
        Assert.InRange(ControlScript.reloadTime, 950, 1000);
        var second = (SilverwareScript) Player.stabber.GetComponent(typeof(SilverwareScript));
        Assert.Same(Player.rigidbody2D, second.GetComponent<DistanceJoint2D>().connectedBody);
        Assert.False(second.spin);
        Type("30");
        Assert.False(first);
    }
}
