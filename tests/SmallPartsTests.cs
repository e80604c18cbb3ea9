/*
 * Builds small objects inside Scene, steps them with Engine.Frame (one frame) or Engine.Run (a
 * number of seconds), and checks the visual scripts: alpha blinking, scale pulsing, sprite loops,
 * star placement, a rising coin and a fading message. The Sprite helper makes a 1×1 sprite with a
 * given name, so a test can tell from the name which sprite is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The small visual scripts, attached to objects as a scene would and run for some frames.
public class SmallPartsTests : GameTest
{
    static Sprite Sprite(string name)
    {
        Sprite s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    [Fact]
    public void BlinkKeepsChangingTheAlphaBetweenATenthAndOne()
    {
        SpriteRenderer star = null;
        Scene(() => { star = new GameObject("star").AddComponent<SpriteRenderer>(); star.gameObject.AddComponent<Blink>(); });
        var alphas = new HashSet<float>();
        // The first 61 frames are skipped. After that, more than 50 different alpha values must
        // appear, all between 0.1 and 1.
        for (int i = 0; i < 300; i++) { Engine.Frame(); if (i > 60) alphas.Add(star.color.a); }
        Assert.True(alphas.Count > 50);
        Assert.All(alphas, a => Assert.InRange(a, 0.1f, 1f));
    }

    [Fact]
    public void BlinkButtonSwitchesScaleEachTenthOfASecond()
    {
        GameObject button = null;
        Scene(() => { button = new GameObject("tap"); button.AddComponent<BlinkButton>(); });
        // The scale is 1 at 0.11 s, 0.8 at 0.21 s and 1 again at 0.31 s.
        Engine.Run(0.11f);
        Assert.Equal(1f, button.transform.localScale.x);
        Engine.Run(0.1f);
        Assert.Equal(0.8f, button.transform.localScale.x, 3);
        Engine.Run(0.1f);
        Assert.Equal(1f, button.transform.localScale.x);
    }

    [Fact]
    public void ButtonAnimLoopsItsSprites()
    {
        Image image = null;
        Scene(() =>
        {
            image = new GameObject("btnPlay").AddComponent<Image>();
            image.gameObject.AddComponent<ButtonAnim>().images = new[] { Sprite("a"), Sprite("b"), Sprite("c") };
        });
        var seen = new List<string>();
        // Frames where no sprite is set yet are dropped, and "abcab" shows the loop going from c
        // back to a.
        for (int i = 0; i < 8; i++) { Engine.Frame(); seen.Add(image.sprite?.name); }
        string shown = string.Join("", seen.Where(n => n != null));
        Assert.Contains("abcab", shown);
    }

    [Fact]
    public void CreateBlinkingStarSpreadsItsStars()
    {
        GameObject holder = null;
        Scene(() =>
        {
            GameObject prefab = new GameObject("starPrefab");
            prefab.AddComponent<SpriteRenderer>();
            prefab.SetActive(false);
            holder = new GameObject("stars");
            CreateBlinkingStar create = holder.AddComponent<CreateBlinkingStar>();
            create.blinkingStarPrefab = prefab;
            // Set inside Scene before the first frame, so the stars are created with this prefab
            // and count.
            create.starCount = 12;
        });
        Engine.Frame();
        Assert.Equal(12, holder.transform.childCount);
        for (int i = 0; i < 12; i++)
        {
            Vector3 p = holder.transform.GetChild(i).position;
            // All 12 stars land within x -3 to 3 and y -3 to 6.
            Assert.InRange(p.x, -3f, 3f);
            Assert.InRange(p.y, -3f, 6f);
        }
    }

    [Fact]
    public void FlyRisesAndIsGoneAfterOneSecond()
    {
        GameObject coin = null;
        Scene(() => { coin = new GameObject("flyingCoin", typeof(RectTransform)); coin.AddComponent<Fly>(); });
        Engine.Frame();
        float y = coin.transform.position.y;
        Engine.Run(0.5f);
        // The coin rises more than 100 units in 0.5 s and is destroyed by 1.1 s.
        Assert.True(coin.transform.position.y > y + 100);
        Engine.Run(0.6f);
        Assert.True(coin == null);
    }

    [Fact]
    public void MsgContainerShowsTheMessageThenFadesAndHides()
    {
        MsgContainer msg = null;
        Scene(() =>
        {
            msg = new GameObject("msgContainer").AddComponent<MsgContainer>();
            msg.cg = msg.gameObject.AddComponent<CanvasGroup>();
            msg.bg = new GameObject("bg");
            msg.bg.AddComponent<Image>();
            msg.displayMsg = new[] { Sprite("msg0"), Sprite("msg1") };
        });
        Engine.Frame();
        msg.ShowMessage(1);
        Assert.Equal("msg1", msg.bg.GetComponent<Image>().sprite.name);
        // The message stays fully opaque at 1.9 s. By 4.1 s it has faded to alpha 0 and the
        // container is inactive.
        Engine.Run(1.9f);
        Assert.Equal(1f, msg.cg.alpha);
        Engine.Run(2.2f);
        Assert.Equal(0f, msg.cg.alpha);
        Assert.False(msg.gameObject.activeSelf);
    }
}
