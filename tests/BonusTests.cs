/*
 * Checks the bonus-level run of ControlScript by turning the example's level into a bonus level
 * and driving it frame by frame through Type, where each frame count is a number of 60 fps frames.
 * Bonus boots the program, registers a builder that runs the plain level builder and then hides
 * every collectable, adds a bowl trigger and gives the control script hidden ingredients with
 * their particles. It then loads that builder under the bonus scene's name and lets a second pass.
 * The two tests then walk the player left into the bowl and follow the mix, the final ingredient
 * and what comes after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests : Game
{
    /// <summary>
    /// Set inside the builder each time the bonus scene is built, so it always points at the
    /// scene's live control script.
    /// </summary>
    ControlScript control;

    // The example's level as a bonus level without its ingredients: a bowl trigger left of the entry iron, three
    // hidden ingredients to fly into it with a particle each, and the hidden final ingredient with its particle.
    void Bonus(string name)
    {
        Start();
        Engine.builders[name] = () =>
        {
            Engine.builders["level"]();
            control = GameObject.Find("Control").GetComponent<ControlScript>();
            // Each collectable is switched off so the scene holds only what this builder adds.
            control.bonusLevel = true;
            foreach (CollectableScript c in Object.FindObjectsOfType(typeof(CollectableScript)))
                c.gameObject.SetActive(false);
            var bowl = Scenes.Box("bowl", -5, 0, -3, 1, 9, true);
            bowl.tag = "bowl";
            control.bowl = bowl.transform;
            // Three ingredients share one spot at x -8, each hidden with a clip named after it.
            control.bonusIngredients = Enumerable.Range(0, 3).Select(i => Hidden("ingredient" + i, -8)).ToArray();
            control.bowlParticles = Enumerable.Range(0, 3).Select(i => Particle("bowl particle" + i, bowl.transform)).ToArray();
            control.finalIngredient = Hidden("final", 0);
            control.finalIngredientParticle = Particle("final particle", control.finalIngredient);
        };
        Engine.Load(name);
        Type("60");
    }

    static Transform Hidden(string name, float x)
    {
        // Each ingredient starts at height 5 and inactive, so a test can tell when the control
        // script shows it.
        var t = Scenes.SpriteChild(name, null, new Vector3(x, 5, 0)).transform;
        t.gameObject.AddComponent<AudioSource>().clip = Scenes.Clip(name);
        t.gameObject.SetActive(false);
        return t;
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        // The particle sits at its parent's position as a child of it and has an audio source of
        // its own, so a test can check the sound that goes with it.
        var p = Scenes.Make(name, parent.position, parent).AddComponent<ParticleSystem>();
        p.gameObject.AddComponent<AudioSource>().clip = Scenes.Clip(name);
        return p;
    }

    [Fact]
    public void TheBowlMixesTheIngredientsInTurnWhileGroundedThenTheFinalIngredientFliesBackAndTheSecretExitAppears()
    {
        Bonus("lakefirebonus");
        // Twenty frames of walking left bring the player into the bowl, and the status reports it
        // grounded.
        Assert.Contains("grounded", Type("left 20"));
        Assert.True(ControlScript.mixing);
        var player = ControlScript.playerStatic;
        var ing = control.bonusIngredients;
        Type("5");
        // After five more frames the first ingredient is shown and has risen above height 1.
        Assert.True(ing[0].gameObject.activeSelf && ing[0].position.y > 1);

        // Lifted off the ground, the mix holds still.
        player.position += new Vector3(0, 3, 0);
        // Two frames let the lift take effect before the position is sampled.
        Type("2");
        var held = ing[0].position;
        Type("3");
        Assert.Equal(held, ing[0].position);
        Type("40");

        var landed = new int[3];
        // Runs one frame at a time for at most 399 frames, recording the frame on which each bowl
        // particle first plays, and stops once the third one has.
        for (var f = 1; f < 400 && landed[2] == 0; f++)
        {
            Type("1");
            for (var i = 0; i < 3; i++)
                if (landed[i] == 0 && control.bowlParticles[i].isPlaying)
                {
                    landed[i] = f;
                    // On the frame its particle starts, that ingredient is already hidden and the
                    // particle's sound is playing.
                    Assert.True(!ing[i].gameObject.activeSelf && control.bowlParticles[i].GetComponent<AudioSource>().isPlaying);
                }
        }
        // The ingredients land one after another in order, never on the same frame.
        Assert.True(landed[0] > 0 && landed[0] < landed[1] && landed[1] < landed[2]);

        Type("62");
        var final = control.finalIngredient;
        Assert.True(final.gameObject.activeSelf);
        // Index 1 of finalIngredients stays false until the final ingredient reaches the player.
        Assert.False(ConstantScript.finalIngredients[1]);
        var x = final.position.x;
        Type("30");
        Assert.True(final.position.x > x && final.position.x < player.position.x);   // from the bowl back to the player
        Type("40");
        Assert.True(ConstantScript.finalIngredients[1] && !final.gameObject.activeSelf && control.finalIngredientParticle.isPlaying);
        Assert.True(control.secretExit.activeSelf);
        // The secret exit appears level with the player, equal to one decimal place.
        Assert.Equal(player.position.x, control.secretExit.transform.position.x, 1);
    }

    [Fact]
    public void TheCharnelBonusMarksTheFinalIngredientAndFadesWhiteIntoItsCutscene()
    {
        Bonus("charnelgroundbonus");
        // The cutscene builder is replaced by one that builds nothing, so only the switch to it is
        // checked.
        Engine.builders["charnelgroundcutscene"] = () => { };
        Type("left 20", "125");
        // The white fade has not started before the final ingredient is collected.
        Assert.Equal(0, ConstantScript.fadeWhiteTime);
        Type("20");
        Assert.True(ConstantScript.finalIngredients[1] && ConstantScript.fadeWhiteTime > 0);
        // The part of the status before " |" names the scene that is now loaded.
        Assert.Equal("scene charnelgroundcutscene", Type("12").Split(" |")[0]);
        Assert.Equal(1, PlayerPrefs.GetInt("1,4"));
    }
}
