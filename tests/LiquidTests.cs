/*
 * Tests the liquid volumes (water, syrup and butter) and the blocks that slide, land or melt near
 * them, each in a small level built by Level. Block makes a physics body with a 5 by 2.5 box
 * collider, offset so that the object's position sits at the box's bottom. Dust gives a block an
 * animated dust sprite. The butter test reuses one setup action for two levels. Each test advances
 * frames with Type and reads soak and burn states from the status text or from Player's fields.
 */
using UnityEngine;
using Xunit;

public class LiquidTests : Small
{
    // A block with its pivot at its bottom, 5 wide and 2.5 high, standing on ground layer 0.
    static T Block<T>(string name, float x, float y) where T : Component
    {
        var go = Scenes.Make(name, new Vector3(x, y, 0));
        go.AddComponent<Rigidbody2D>();
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(5, 2.5f);
        // Offsetting the collider by half its height, 1.25, puts the object's position on the
        // box's bottom edge.
        box.center = new Vector2(0, 1.25f);
        Snd(go);
        return go.AddComponent<T>();
    }

    static Transform Dust(Transform parent)
    {
        var dust = Scenes.SpriteChild("dust", parent, parent.position).gameObject.AddComponent<AnimateSprite>();
        dust.sprites = Scenes.Sprites(8);
        return dust.transform;
    }

    [Fact]
    public void WaterSoaksAndDrownsItsFlowPushesDebrisFloatsAndAStoneBlockLandsAndSlides()
    {
        Rigidbody2D crate = null;
        DebrisScript wet = null, dry = null;
        StoneBlock stone = null;
        Level(() =>
        {
            // The water at x 12 flows to the right. The crate in it has no gravity, so only the
            // water moves it.
            Add<WaterScript>("water", 12, 2, 8, 4, 4).flow = new Vector2(1, 0);
            crate = Add<WaterAffect>("crate", 14, 3.5f, 0.5f, 0.5f, 0, false).gameObject.AddComponent<Rigidbody2D>();
            crate.gravityScale = 0;
            wet = Add<DebrisScript>("debris", 8.5f, 1, 0.5f, 0.5f, 0, false);
            // The dry debris far away at x -20 shows the gravity scale out of water: 0.5.
            dry = Add<DebrisScript>("dry debris", -20, 10, 0.5f, 0.5f, 0, false);
            foreach (var d in new[] { wet, dry }) d.gameObject.AddComponent<Rigidbody2D>();
            stone = Block<StoneBlock>("stone", 32, 4);
            stone.slideSnd = stone.GetComponent<AudioSource>();
            stone.landSnd = Snd(Scenes.Make("land", Vector3.zero, stone.transform));
            stone.landClip = Scenes.Clip("land");
            stone.slideDust = Dust(stone.transform);
            // Mask 1 selects layer 0 alone.
            stone.groundMask = 1;
        });
        Type("60");
        Assert.InRange(crate.velocity.x, 9, 13);   // 15 * flow a tick, till it left the water
        Assert.Equal(0, crate.velocity.y);
        Assert.InRange(wet.transform.position.y, 3, 5);   // bobs at the top of the water
        Assert.Equal(0.5f, dry.rigidbody2D.gravityScale);
        Assert.True(stone.landSnd.isPlaying && stone.landSnd.clip == stone.landClip);

        // Pushing the stone sideways starts its slide sound and dust within 2 frames.
        stone.rigidbody2D.velocity = new Vector2(5, 0);
        Type("2");
        Assert.True(stone.slideSnd.isPlaying && stone.slideDust.gameObject.activeSelf);

        Put(10, 1.15f);
        // The soak stages come after 35 frames, then 31 each for wet2 and wet3, while the flow
        // carries the player along.
        Assert.Contains("wet1", Type("35"));
        Assert.Contains("wet2", Type("31"));
        Assert.Contains("wet3", Type("31"));
        Assert.InRange(ControlScript.playerStatic.position.x, 11, 14);   // the flow carried it
        Assert.Contains("dead", Type("62"));   // soaking runs at half rate at the last state
        // Death by water shows the soggy object and hides the player.
        Assert.True(Player.soggy.gameObject.activeSelf && !Player.gameObject.activeSelf);
    }

    [Fact]
    public void SyrupCoatsHardensInAFlameAndCracksOffOnLandings()
    {
        Level(() =>
        {
            // The syrup volume is recognized by its tag.
            Scenes.Box("syrup", 8, 0, 12, 4, 14, true).tag = "syrup";
            Scenes.Box("flame", 16, 0, 18, 4, 17, true);
        });
        Type("60");
        Put(10, 1.15f);
        Assert.Contains("syrup1", Type("35"));
        Put(17, 1.15f);
        // Standing in the flame hardens the syrup to state 2 instead of setting the player alight.
        Assert.Contains("syrup2", Type("35"));
        Assert.Equal(0, Player.burnState);
        Put(-20, 1.15f);
        // Each landing cracks one layer. The first landing shows crack sprite 0, the second sprite
        // 1, and the third clears the syrup and hides the crack.
        Type("10", "jump 10", "40");
        Assert.True(Player.syrupCrackObj.gameObject.activeSelf);
        Assert.Same(Player.syrupCrackSprites[0], Player.syrupCrackObj.GetComponent<SpriteRenderer>().sprite);
        Type("jump 10", "40");
        Assert.Same(Player.syrupCrackSprites[1], Player.syrupCrackObj.GetComponent<SpriteRenderer>().sprite);
        Type("jump 10", "40");
        Assert.Equal(0, Player.syrupState);
        Assert.False(Player.syrupCrackObj.gameObject.activeSelf);
    }

    [Fact]
    public void ButterSoaksAPatchLitByABurningPlayerBurnsDownAndButterBlocksMeltArePushedAndExplode()
    {
        ButterScript patch = null;
        ButterBlockScript melt = null, block = null;
        DebrisScript debris = null;
        AnimateSprite gate = null;
        // Kept as an action so that the second Level call rebuilds the same blocks.
        System.Action blocks = () =>
        {
            foreach (var b in new[] { melt = Block<ButterBlockScript>("melting block", -20, 0), block = Block<ButterBlockScript>("block", 30, 0) })
            {
                b.slideSnd = Snd(Scenes.Make("slide", Vector3.zero, b.transform));
                b.landSnd = Snd(Scenes.Make("land", Vector3.zero, b.transform));
                b.explodeSnd = Snd(Scenes.Make("explode", Vector3.zero, b.transform));
                b.slideDust = Dust(b.transform);
                b.landParticles = Child<ParticleSystem>("land", b.transform);
                // One particle system fills all four explode slots.
                b.explodeParticles = b.explodeParticles2 = b.explodeParticles3 = b.explodeParticles4 = Child<ParticleSystem>("explode", b.transform);
                b.groundMask = 1;
            }
            melt.butterPool = Scenes.Make("pool", melt.transform.position, melt.transform).transform;
            // A tagged box under the melting block at x -20 melts it.
            Scenes.Box("melt", -21, 0, -19, 2, 0, true).tag = "melt butter";
            Scenes.Box("flame", 16, 0, 18, 4, 17, true);
            Scenes.Box("fire", 25, 0, 26, 2, 17, true);
        };
        Level(() =>
        {
            blocks();
            patch = Add<ButterScript>("butter", 12, 1, 4, 2, 15);
            patch.tag = "butter";
            Snd(patch.gameObject);
            patch.igniteSnd = Snd(Scenes.Make("ignite", patch.transform.position, patch.transform));
            patch.flameSprites = new Transform[5];
            for (var i = 0; i < 5; i++)
                patch.flameSprites[i] = Scenes.Make("flame" + i, new Vector3(10.4f + i * 0.8f, 2, 0), patch.transform).transform;
            patch.revealObj = Scenes.Make("reveal", Vector3.zero);
            patch.revealObj.SetActive(false);
            debris = Add<DebrisScript>("debris", 13.5f, 1.5f, 0.5f, 0.5f, 0, false);
            debris.gameObject.AddComponent<Rigidbody2D>();
            gate = Scenes.SpriteChild("gate", null, new Vector3(-10, 2, 0)).gameObject.AddComponent<AnimateSprite>();
            gate.sprites = Scenes.Sprites(4);
            gate.spriteSpeed = 0;
            Scenes.Box("gate trigger", -11, 0, -9, 4, 19, true).transform.parent = gate.transform;
        });
        // Thirty frames in, the melting block and its pool are about half height. Forty more
        // frames and the block is gone.
        Type("30");
        Assert.InRange(melt.butterPool.localScale.y, 0.4f, 0.6f);
        Assert.InRange(melt.transform.localScale.y, 0.4f, 0.6f);
        Type("40");
        Assert.False(melt);

        Put(12, 1.15f);
        Assert.Contains("butter", Type("35"));
        Assert.InRange(debris.transform.position.y, 1.5f, 2.5f);   // floats at the top of the butter
        Put(-9.5f, 1.15f);
        Type("10");
        Assert.True(Player.rend.transform.localScale.y < 0.5f && gate.spriteIndex == 1);   // the gate squashes a soaked player
        Assert.True(Player.rigidbody2D.velocity.x > 0);   // and pushes it away from its centre
        // The flame box burns the player to burning3 in 2 frames. Stepping back into the butter
        // then lights the patch.
        Put(17, 1.15f);
        Assert.Contains("burning3", Type("2"));
        Put(12, 1.15f);
        Type("2");
        Assert.True(patch.onFire && patch.igniteSnd.isPlaying);
        Put(-10, 1.15f);
        // After 120 frames the patch has burned partway down while its flames keep their size.
        Type("120");
        Assert.InRange(patch.transform.localScale.y, 0.4f, 0.8f);
        Assert.All(patch.flameSprites, f => Assert.InRange(f.localScale.y, 0.85f, 1.15f));
        Assert.InRange(debris.transform.position.y, 0, 0.5f);   // burning butter holds it up no more
        // After 240 more frames the patch is gone and its reveal object is active.
        Type("240");
        Assert.False(patch);
        Assert.True(patch.revealObj.activeSelf);

        Level(blocks);
        Type("60");
        // Places the player on top of the block at x 30: the block's height 2.5 plus 1.15 gives
        // 3.65.
        Put(30, 3.65f);
        Type("right 8");
        Assert.True(block.rigidbody2D.velocity.x < -3 && block.slideSnd.isPlaying);
        // Within 20 more frames the block explodes and the player is left as ashes.
        Assert.Contains("dead", Type("right 20"));
        Assert.True(!block && block.explodeSnd.isPlaying && Player.ashes.gameObject.activeSelf);
    }
}
