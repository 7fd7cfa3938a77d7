/*
 * Builds small UI objects inside Engine.Batch and checks them frame by frame. A LoadingTip shows a
 * title and text fed from TipManager's tip list. An EffectFlash sweeps a PackedSprite's alpha
 * between its begin and end bounds, while a second EffectFlash on an object without a sprite only
 * logs a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UiKitJobsTests : HostTest
    {
        /// <summary>
        /// Adds a SpriteText on a new child object, so show lists it as parent/name.
        /// </summary>
        static SpriteText Label(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go.AddComponent<SpriteText>();
        }

        [Fact]
        public void LoadingTipShowsTheTitleAndOneOfTheTips()
        {
            TipManager tips = null;
            LoadingTip tip = null;
            Engine.Batch(() =>
            {
                GameObject screen = new GameObject("Loading");
                tips = screen.AddComponent<TipManager>();
                tips._loadingTips = new[] { "Block to parry.", "Potions heal." };
                tip = screen.AddComponent<LoadingTip>();
                tip._tipTitle = Label(screen, "title");
                tip._tipText = Label(screen, "text");
            });
            HashSet<string> picked = new HashSet<string>();
            // Forty draws must return both tips and nothing else.
            for (int i = 0; i < 40; i++) picked.Add(tips.GenerateLoadingTip());
            Assert.Equal(tips._loadingTips.OrderBy(t => t), picked.OrderBy(t => t));

            tip.SetTip("Tip", tips.GenerateLoadingTip());
            string shown = Run("show");
            Assert.Contains("Loading/title: Tip", shown);
            Assert.Contains("Loading/text: " + tip._tipText.Text, shown);
        }

        [Fact]
        public void EffectFlashSweepsTheAlphaBetweenItsBoundsAndBack()
        {
            PackedSprite sprite = null;
            Engine.Batch(() =>
            {
                GameObject go = new GameObject("flash");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sprite = go.AddComponent<PackedSprite>();
                EffectFlash flash = go.AddComponent<EffectFlash>();
                flash._begin = 1f;
                flash._end = 0.2f;
                flash._time = 0.4f;
                new GameObject("bare").AddComponent<EffectFlash>()._time = 1f;
            });
            // Standard output is swapped for a StringWriter to catch the message from the bare
            // EffectFlash, and restored in finally so a failing frame does not leave it
            // redirected.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            List<float> alphas = new List<float>();
            try
            {
                for (int i = 0; i < 30; i++) { Run("frames 1"); alphas.Add(sprite.Color.a); }
            }
            finally { Console.SetOut(console); }

            // Alphas stay between 0.2 and 1 up to a small float tolerance, and after the peak at 1
            // the sweep comes back down to 0.2.
            Assert.All(alphas, a => Assert.InRange(a, 0.2f - 1e-4f, 1f + 1e-4f));
            int top = alphas.IndexOf(alphas.Max());
            Assert.Equal(1f, alphas[top], 3);
            Assert.Equal(0.2f, alphas.Skip(top).Min(), 3);
            // The flash without a sprite logs exactly one line and raises no engine error.
            Assert.Equal("EffectFlash need PackedSprite" + Environment.NewLine, log.ToString());
            Assert.Empty(Engine.Errors);
        }
    }
}
