/*
 * Drives small self-contained components through PlayerLoop frames and checks what they leave
 * visible. The components covered are a single-instance RankHelper, a sprite cycler, a pausable
 * water emitter, the tech log's timed message, and a control hint's key label and pressed sprite.
 * Each test builds its objects with Scene.Add or plain GameObjects, sets the serialized fields the
 * component reads, and steps frames before asserting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Jobs that the game's engine-only files carry on their own.
public class StandaloneJobsTests : GameTest
{
    [Fact]
    public void RankHelperAnswersTheRankOfItsTableAndStaysSingle()
    {
        RankHelper helper = Scene.Add<RankHelper>("RankHelper");
        helper.ranks = new[] { new RankStorage { rankName = "Deckhand", rankImage = Scene.Sprite("deckhand") }, new RankStorage { rankName = "Captain", rankImage = Scene.Sprite("captain") } };
        RankHelper.singleton = null;
        RankHelper second = Scene.Add<RankHelper>("RankHelper2");
        // Two frames let both helpers start. The XOR checks below require exactly one of the two
        // to hold the singleton and exactly one to survive, without fixing which one.
        PlayerLoop.Step(2);

        // GetRank is zero-based here: 1 selects the second entry, Captain.
        Assert.Equal("Captain", RankHelper.singleton.GetRank(1).rankName);
        Assert.Equal("captain", RankHelper.singleton.GetRank(1).rankImage.name);
        Assert.True(helper == RankHelper.singleton ^ second == RankHelper.singleton);
        // Unity's == reports a destroyed component as equal to null.
        Assert.True(helper == null ^ second == null);
    }

    [Fact]
    public void SpriteSwapAnimationCyclesItsSpritesAndWrapsAround()
    {
        SpriteRenderer renderer = Scene.Add<SpriteRenderer>("Jellyfish");
        SpriteSwapAnimationBehavior anim = renderer.gameObject.AddComponent<SpriteSwapAnimationBehavior>();
        anim.mySprites = new[] { Scene.Sprite("a"), Scene.Sprite("b"), Scene.Sprite("c") };
        anim.animateSpeed = 0.1f;

        List<string> seen = new List<string>();
        for (int i = 0; i < 25; i++)
        {
            PlayerLoop.Step();
            // Only changes of sprite are recorded, so each switch appears once however many frames
            // it lasts.
            if (renderer.sprite != null && (seen.Count == 0 || seen[seen.Count - 1] != renderer.sprite.name))
            {
                seen.Add(renderer.sprite.name);
            }
        }

        // The cycle starts past the first sprite and wraps from c back to a.
        Assert.Equal(new[] { "b", "c", "a", "b" }, seen.GetRange(0, 4));
    }

    [Fact]
    public void AWaterEmitterKeepsItsFlowWhenUnpaused()
    {
        WaterEmitterBehavior emitter = Scene.Add<WaterEmitterBehavior>("WaterEmitter");
        emitter.WaterDropPrefab = PlayerLoop.CreatePrefab("WaterDrop", typeof(Rigidbody2D));
        emitter.flowTime = 0.1f;
        emitter.pause = true;
        PlayerLoop.Step(50);
        // Drops are counted as children of the emitter. While it is paused none appear, however
        // many frames pass.
        Assert.Equal(0, emitter.transform.childCount);

        emitter.pause = false;
        PlayerLoop.Step(7);
        // Seven frames after unpausing produce exactly one drop with a flowTime of 0.1.
        Assert.Equal(1, emitter.transform.childCount);
    }

    [Fact]
    public void TheTechLogShowsAMessageForItsFramesThenHidesIt()
    {
        TechLogCanvasBehavior log = Scene.Add<TechLogCanvasBehavior>("TechLogCanvas");
        log.textComponent = Scene.Add<Text>("TechLogText");
        log.imageComponent = Scene.Add<Image>("TechLogImage");
        log.imageComponent2 = Scene.Add<Image>("TechLogImage2");

        // The second argument is a frame count. The message stays up for those three frames and is
        // hidden on the next one.
        TechLogCanvasBehavior.SetDisplayString("Joining LAN game...", 3);
        PlayerLoop.Step(3);
        Assert.True(log.textComponent.enabled && log.imageComponent.enabled);
        Assert.Equal("Joining LAN game...", log.textComponent.text);
        PlayerLoop.Step();
        Assert.False(log.textComponent.enabled || log.imageComponent2.enabled);
    }

    [Fact]
    public void ControlButtonShowsTheBoundKeyAndLightsWhileItIsHeld()
    {
        Image image = Scene.Add<Image>("InteractKey");
        Text label = new GameObject("Label", typeof(Text)).GetComponent<Text>();
        label.transform.SetParent(image.transform);
        ControlButtonDisplayBehavior button = image.gameObject.AddComponent<ControlButtonDisplayBehavior>();
        button.keySprite = Scene.Sprite("up");
        button.keyPressedSprite = Scene.Sprite("down");
        button.hardKeyString = "Interact";
        // Toggling enabled runs the component's enable handling, which writes E, the key bound to
        // Interact, into the child Text.
        button.enabled = false;
        button.enabled = true;

        Assert.Equal("E", label.text);
        Input.Press(KeyCode.E);
        PlayerLoop.Step();
        Assert.Equal("down", image.sprite.name);
        Input.Release(KeyCode.E);
        // The released sprite returns within two frames of letting go.
        PlayerLoop.Step(2);
        Assert.Equal("up", image.sprite.name);
    }
}
