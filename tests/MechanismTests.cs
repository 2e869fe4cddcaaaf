/*
 * Runs level mechanisms in small levels and checks their motion against values worked from their
 * settings. These are the key and gate, train car and button, conveyor track, hint slides,
 * sliders, block spawners and sine movers. The first test keeps one level through all its steps,
 * so each step depends on where earlier steps left the player and the car. Several checks compare
 * against numbers derived from Control.trainSpeed, the track's settings or elapsed time, traced in
 * the comments beside them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MechanismTests : Small
{
    [Fact]
    public void KeyOpensItsGateButtonUncouplesTheTrainTrackScrollsAndCarriesHintSlides()
    {
        KeyScript key = null;
        TrainScript car = null;
        SpriteRenderer outside = null;
        TrackScript track = null;
        Rigidbody2D crate = null;
        TutorialObject tutorial = null;
        Level(() =>
        {
            // The train speed of 1.5 feeds the velocity checks below.
            Control.trainSpeed = 1.5f;
            key = Add<KeyScript>("key", 10, 30);
            key.rend = Scenes.Make("rend", Vector3.zero, key.transform).transform;
            key.particle = Child<ParticleSystem>("particle", key.transform);
            Snd(key.particle.gameObject);
            key.gate = Scenes.Box("gate", 13.5f, 28, 14.5f, 32).transform;
            Scenes.Box("floor", 50, 27, 100, 28);

            car = Scenes.Make("car", new Vector3(30, 30, 0)).AddComponent<TrainScript>();
            car.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            car.gameObject.AddComponent<DistanceJoint2D>();
            var ext = Add<TrainExteriorScript>("outside", 30, 30, 6, 4);
            ext.transform.parent = car.transform;
            outside = ext.gameObject.AddComponent<SpriteRenderer>();
            ext.wheels = new[] { Scenes.SpriteChild("wheel", car.transform, Vector3.zero).gameObject.AddComponent<AnimateSprite>() };
            ext.wheels[0].sprites = Scenes.Sprites(4);
            var button = Add<ButtonScript>("button", 40, 30);
            button.gameObject.AddComponent<SpriteRenderer>();
            button.gameObject.AddComponent<AnimateSprite>().sprites = Scenes.Sprites(4);
            button.trainCar = car.transform;

            track = Add<TrackScript>("track", 60, 30, 10, 2);
            track.track = Scenes.Make("belt", track.transform.position, track.transform).transform;
            crate = Add<Rigidbody2D>("crate", 70, 30, 1, 1, 0, false);
            crate.gravityScale = 0;
            tutorial = Add<TutorialObject>("tutorial", 80, 30);
            tutorial.tag = "tutorial";
            tutorial.hint = Scenes.Make("hint", new Vector3(80, 35, 1), tutorial.transform).transform;
        });
        Type("60");
        // Until the player is near, the hint waits 50 units above its tutorial object.
        Assert.Equal(new Vector3(0, 50, 1), tutorial.hint.localPosition);
        var wheel = car.GetComponentsInChildren<AnimateSprite>()[0];
        // The wheel's animation speed is the car's x velocity minus 15, so it is -15 while the car
        // is still.
        Assert.Equal(-15, wheel.spriteSpeed);

        // Touching the key disables the gate's collider within 5 frames and starts shrinking the
        // gate. Five frames later both the key and the gate are inactive.
        Put(10, 30);
        Type("5");
        Assert.False(key.gate.GetComponent<BoxCollider2D>().enabled);
        Assert.True(key.particle.isPlaying && key.gate.localScale.y < 0.9f);
        Type("5");
        Assert.False(key.gameObject.activeSelf || key.gate.gameObject.activeSelf);

        Put(30, 30);
        // With the player at the car its exterior turns transparent. After the button uncouples
        // it, the exterior turns opaque again.
        Type("8");
        Assert.Equal(0, outside.color.a);
        Put(40, 30);
        Type("2");
        Assert.False(car.connected);
        Assert.Null(car.GetComponent<DistanceJoint2D>());
        Type("8");
        Assert.Equal(1, outside.color.a);
        Assert.Equal(car.rigidbody2D.velocity.x - 15, wheel.spriteSpeed);
        // Steps one frame and returns the car's x velocity.
        float Frame() { Type("1"); return car.rigidbody2D.velocity.x; }
        // Over 12 frames the rounded velocity takes only the values 14 and 16.
        var seen = Enumerable.Range(0, 12).Select(f => Mathf.Round(Frame())).Distinct().OrderBy(v => v);
        Assert.Equal(new[] { 14f, 16f }, seen);               // swings around 10 * speed, a force of 100 a step

        // Each entry is the change in velocity across one frame.
        var drops = Enumerable.Range(0, 100).Select(f => -car.rigidbody2D.velocity.x + Frame()).ToList();
        Assert.Equal(-1.5f, car.speed);                       // the car reached the track, which turned it back
        Assert.Equal(-5, drops.Min(), 3);                     // the track pushed it once, with the car's own push back

        var x = track.track.localPosition.x;
        crate.transform.position = new Vector3(60, 30, 0);
        Type("2");
        Assert.Equal(-3, crate.velocity.x, 3);
        // Worked case: at 0.015 × 1000 / 60 = 0.25 a frame, 2 frames move the belt 0.5 to the
        // left.
        Assert.Equal(x - 2 * 0.015f * 1000 / 60, track.track.localPosition.x, 3);

        Put(80, 30);
        Type("60");
        // After 60 frames near it the hint has slid down to between 5 and 6. Once the player
        // leaves, it rises back above 30 within 30 frames.
        Assert.InRange(tutorial.hint.localPosition.y, 5, 6);
        Put(90, 30);
        Type("30");
        Assert.True(tutorial.hint.localPosition.y > 30);
    }

    [Fact]
    public void SlidersSpawnersAndMoversRunTheirCode()
    {
        SliderScript slider = null;
        SlideSine sine = null;
        MoveSine mover = null;
        SineMove circler = null;
        WobblePlatform wobble = null;
        Rigidbody2D pushed = null;
        Level(() =>
        {
            slider = Snd(Scenes.Make("slider", new Vector3(100, 30, 0))).gameObject.AddComponent<SliderScript>();
            slider.sparks = Child<ParticleSystem>("sparks", slider.transform);
            slider.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
            sine = Scenes.Make("sine", Vector3.zero).AddComponent<SlideSine>();
            sine.gameObject.AddComponent<SliderJoint2D>();

            var block = Scenes.Make("block", Vector3.zero).AddComponent<SlideBlock>();
            block.snd = Snd(block.gameObject);
            block.disableParticle = Scenes.Make("particle", Vector3.zero, block.transform);
            var spawn = Scenes.Make("spawn", new Vector3(100, 60, 0)).AddComponent<BlockSpawn>();
            spawn.block = Engine.Prefab(block.gameObject);
            spawn.frequency = 100;
            spawn.life = 150;
            spawn.direction = new Vector2(1, 0);

            mover = Scenes.Make("mover", new Vector3(100, 90, 0)).AddComponent<MoveSine>();
            mover.dir = Vector3.up;
            mover.distance = 4;
            circler = Scenes.Make("circler", new Vector3(120, 90, 0)).AddComponent<SineMove>();
            wobble = Scenes.Make("wobble", Vector3.zero).AddComponent<WobblePlatform>();
            wobble.parts = new[] { Scenes.Make("part", Vector3.zero, wobble.transform).transform };
            wobble.parts[0].rotation = Quaternion.Euler(0, 0, 30);
            Add<TriggerAddForce>("force", 160, 90, 4, 4).transform.rotation = Quaternion.Euler(0, 0, -90);
            pushed = Add<Rigidbody2D>("pushed", 160, 90, 1, 1, 0, false);
            pushed.gravityScale = 0;
        });
        System.Func<float[]> blocks = () => Object.FindObjectsOfType(typeof(SlideBlock)).Cast<SlideBlock>().Select(b => b.transform.position.x).ToArray();
        Type("1");
        // On the first frame ten blocks sit at x 100, 110 and so on up to 190.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 100f + i * 10), blocks());

        slider.rigidbody2D.velocity = new Vector2(-5, 0);
        Type("2");
        Assert.True(slider.sparks.isPlaying && slider.snd.isPlaying);
        Assert.Equal(0.4f, slider.snd.volume, 3);
        // Moving left turns the sparks 90 degrees about y.
        Assert.Equal(90, slider.sparks.transform.localEulerAngles.y, 2);
        slider.rigidbody2D.velocity = Vector2.zero;
        Type("1");
        Assert.False(slider.sparks.isPlaying || slider.snd.isPlaying);
        // The wobble part, tilted 30 degrees, is level again within 3 frames.
        Assert.Equal(Quaternion.identity, wobble.parts[0].rotation);
        // The force trigger, rotated -90 degrees, pushes the body along +x.
        Assert.True(pushed.velocity.x >= 19 && Mathf.Abs(pushed.velocity.y) < 0.01f);

        Type("60");   // 1 s: the spawner's 100 ticks ran out and a block came at the spawner
        Assert.Equal(11, blocks().Length);
        Assert.True(sine.GetComponent<SliderJoint2D>().motor.motorSpeed > 800);   // sin(1.06 s) * 1000
        Assert.Equal(2, Vector3.Distance(circler.transform.position, new Vector3(120, 90, 0)), 3);
        Assert.InRange(mover.transform.position.y, 93.5f, 94);   // (sin(1.06) + 1) / 2 * 4 up
        Type("30");   // the first ten blocks' life of 150 ticks ran out
        // Only the block spawned at the 1 s mark remains, at the spawner's x.
        Assert.Equal(new[] { 100f }, blocks());
        Type("150");
        Assert.True(sine.GetComponent<SliderJoint2D>().motor.motorSpeed < -700);
        // Worked case: 244 frames is about 4.07 s, and sin(4.07) is about -0.80. The mover then
        // sits (-0.80 + 1) / 2 × 4 = 0.4 above its base of 90, and the motor is near -800.
        Assert.InRange(mover.transform.position.y, 90.2f, 90.6f);
    }
}
