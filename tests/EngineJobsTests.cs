/*
 * Checks game helpers at the engine level under the host: weighted rolls, waypoint path finding,
 * scrolling UVs, camera shake, the skill camera preview, looped sound effects and the background
 * sound manager singleton. Most tests build their objects directly and advance time with
 * Run("frames n") at 30 frames a second. Objects that must outlive a boot or a level load are
 * passed to DontDestroyOnLoad. ShakeCamera is not a component, so its test calls Update by hand
 * with Time.deltaTime.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineJobsTests : HostTest
    {
        [Fact]
        public void WeightedRollsPickByWeight()
        {
            // A fixed seed makes the 4000 draws repeatable.
            UnityEngine.Random.seed = 7;
            // Weights 3 and 1 give "rare" one chance in four, about 1000 of 4000 draws; the
            // allowed range is 1000 plus or minus 150.
            RollData[] data = { new RollData { _value = "common", _weight = 3 }, new RollData { _value = "rare", _weight = 1 } };
            Dictionary<string, int> counts = new Dictionary<string, int> { { "common", 0 }, { "rare", 0 } };
            int[] byIndex = new int[2];
            for (int i = 0; i < 4000; i++)
            {
                counts[RollUtility.GetRollResult(data)._value]++;
                byIndex[RollUtility.GetRollResult(new[] { 3, 1 })]++;
            }
            Assert.InRange(counts["rare"], 850, 1150);
            Assert.InRange(byIndex[1], 850, 1150);
            // A single weight always gives index 0, an empty RollData array gives null, a chance
            // of 1 always hits and a chance of 0 never does.
            Assert.Equal(0, RollUtility.GetRollResult(new[] { 9 }));
            Assert.Null(RollUtility.GetRollResult(new RollData[0]));
            Assert.True(RollUtility.IsHit(1f));
            Assert.False(RollUtility.IsHit(0f));
        }

        static GameObject Box(string name, Vector3 position, Vector3 size)
        {
            GameObject go = new GameObject(name);
            Object.DontDestroyOnLoad(go);
            go.transform.position = position;
            // A box collider lets the path finder treat the object as a block.
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        [Fact]
        public void PathFindSteersThroughWaypointsAroundABlock()
        {
            GameHost.Boot("TestICloud");
            GameObject chain = new GameObject("waypoints");
            chain.AddComponent<WayPoint>();
            // The chain sits at the origin, so the local positions are also world positions: a row
            // at z = 10 with x = 0, 20 and 40.
            foreach (Vector3 p in new[] { new Vector3(0, 0, 10), new Vector3(20, 0, 10), new Vector3(40, 0, 10) })
            {
                GameObject wp = new GameObject("wp");
                wp.transform.parent = chain.transform;
                wp.transform.localPosition = p;
            }
            GameObject src = new GameObject("src"), targ = new GameObject("targ");
            foreach (GameObject go in new[] { chain, src, targ }) Object.DontDestroyOnLoad(go);
            targ.transform.position = new Vector3(40, 0, 0);
            Run("frames 1");

            List<Vector3> got = new List<Vector3>();
            PathFind finder = src.AddComponent<PathFind>();
            // The callback fires during BeginToFinding itself, since got[0] is read at once: a
            // straight line from the origin to (40, 0, 0) gives the direction (1, 0, 0).
            finder.BeginToFinding(src.transform, targ.transform, (ref Vector3 d) => got.Add(d), 0.5f, 2f);
            Assert.Equal(new Vector3(1, 0, 0), got[0]);

            // A 4-unit box at (20, 0, 0) blocks the straight line, so within 16 frames the next
            // direction points to the waypoint (20, 0, 10), normalised.
            Box("wall", new Vector3(20, 0, 0), new Vector3(4, 4, 4));
            Run("frames 16");
            Assert.Equal(2, got.Count);
            Assert.Equal(new Vector3(20, 0, 10).normalized, got[1]);

            // One unit from the target, the direction reported next is zero.
            src.transform.position = new Vector3(39, 0, 0);
            Run("frames 15");
            Assert.Equal(Vector3.zero, got[2]);

            // After EndPathFinding, 30 more frames bring no further callbacks.
            finder.EndPathFinding();
            Run("frames 30");
            Assert.Equal(3, got.Count);
        }

        [Fact]
        public void UVAnimationScrollsAndRestoresOnDestroy()
        {
            Material material = new Material((Shader)null) { mainTexture = new Texture2D(4, 4) };
            GameObject go = null;
            Engine.Batch(() =>
            {
                go = new GameObject("water");
                Object.DontDestroyOnLoad(go);
                UVAnimation uv = go.AddComponent<UVAnimation>();
                uv.material = material;
                uv.OffsetPerSec = new Vector2(0.5f, 0);
                uv.TileStepPerSec = new Vector2(0, 1);
            });
            // Thirty frames are one second: an offset of 0.5 per second reaches 0.5, and the scale
            // grows by 1 per second from 1 to 2.
            Run("frames 30");
            Assert.Equal(0.5f, material.mainTextureOffset.x, 3);
            Assert.Equal(2f, material.mainTextureScale.y, 3);

            // Destroying the component puts the material back to offset zero and scale one.
            Object.Destroy(go);
            Run("frames 1");
            Assert.Equal(Vector2.zero, material.mainTextureOffset);
            Assert.Equal(Vector2.one, material.mainTextureScale);
        }

        [Fact]
        public void ShakeCameraPlaysTheShakeThenReturnsToIdle()
        {
            GameObject cam = new GameObject("camera");
            Animation anim = cam.AddComponent<Animation>();
            anim.AddClip(new AnimationClip { name = "idle", wrapMode = WrapMode.Loop }, "idle");
            anim.AddClip(new AnimationClip { name = "shake1", length = 0.3f }, "shake1");
            ShakeCamera shake = new ShakeCamera();
            shake.SetAnim(anim, "idle");

            // The third argument is the scale applied at once. After 14 frames (0.47 s) the 0.3 s
            // clip has ended but the scale is still held; after 16 frames (0.53 s), past 0.5, the
            // scale is back to one and idle plays.
            shake.Shake("shake1", 0.5f, 2f);
            Assert.Equal(Vector3.one * 2f, cam.transform.localScale);
            Assert.True(anim.IsPlaying("shake1"));
            for (int i = 0; i < 14; i++) { Run("frames 1"); shake.Update(Time.deltaTime); }
            Assert.Equal(Vector3.one * 2f, cam.transform.localScale);
            Assert.False(anim.isPlaying);

            for (int i = 0; i < 2; i++) { Run("frames 1"); shake.Update(Time.deltaTime); }
            Assert.Equal(Vector3.one, cam.transform.localScale);
            Assert.True(anim.IsPlaying("idle"));
        }
    
        [Fact]
        public void SkillCameraPreviewTurnsTheCameraAndComesBack()
        {
            GameHost.Boot("SkillCameraEditor");
            // The times add up: 3, then 13, then 73 frames after boot; the last view is the one
            // the preview returns to.
            Assert.Contains("camera: position (-4.9, 7.1, -8.4) rotation (32.0, 30.0, 0.0) fov 44", Run("frames 3", "show"));
            Assert.Contains("camera: position (-8.3, 3.8, 0.0) rotation (18.7, 90.0, 360.0) fov 33", Run("frames 10", "show"));
            Assert.Contains("camera: position (0.0, 9.0, -10.0) rotation (38.7, 0.0, 0.0) fov 49.5", Run("frames 60", "show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASoundOnceLoopedPlaysOnceWhenAskedWithoutTheLoop()
        {
            Run("frames 1");
            SoundManager.Instance.PlaySoundEffect("charging_loop", true);
            // A looped effect is still playing after 40 frames; once stopped, the same effect
            // played without the loop is gone 40 frames later.
            Assert.Contains("playing: charging_loop", Run("frames 40", "show"));
            SoundManager.Instance.StopSoundEffect("charging_loop");
            SoundManager.Instance.PlaySoundEffect("charging_loop", false);
            Assert.DoesNotContain("playing: charging_loop", Run("frames 40", "show"));
        }

        [Fact]
        public void BackSoundManagerOutlivesADuplicateAndPausesItsSounds()
        {
            BackSoundManager manager = new GameObject("BackSound").AddComponent<BackSoundManager>();
            // A second manager is destroyed, and the first stays the Instance.
            UnityEngine.Object.Destroy(new GameObject("BackSound").AddComponent<BackSoundManager>().gameObject);
            Run("frames 1");
            Assert.Same(manager, BackSoundManager.Instance);

            GameObject sfx = new GameObject("sfx");
            AudioSource audio = sfx.AddComponent<AudioSource>();
            // A 5-second clip is still playing when PauseAll runs, so the pause, and not the end
            // of the clip, is what stops it.
            audio.clip = new AudioClip { length = 5f };
            sfx.AddComponent<SfxPlayer>().Play();
            manager.PauseAll();
            Assert.False(audio.isPlaying);
            manager.ResumeAll();
            Assert.True(audio.isPlaying);
        }
    }
}
