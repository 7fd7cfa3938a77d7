using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelJobsTests : HostTest
    {
        const string Attack = "tap combatScene/HUD/Buttons(Clone)/AttackButton";

        static ActionController Player { get { return CombatController.Instance.PlayerControllers[0]; } }
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }

        /// <summary>Runs at speed 5: a metre is 6 frames.</summary>
        static void Walk(string axis, int value, int frames)
        {
            Run("axis " + axis + " " + value, "frames " + frames, "axis " + axis + " 0");
        }

        /// <summary>The enemies of the fight at 1 hit point, hit until none is left.</summary>
        static void BeatTheWave()
        {
            foreach (ActionController enemy in CombatController.Instance.Enemys) enemy.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            for (int i = 0; i < 60 && CombatController.Instance.Enemys.Count > 0; i++) Run(Attack, "frames 16");
            Assert.Empty(CombatController.Instance.Enemys);
        }

        /// <summary>A continued game, booted again, which enters the first floor of the tower as the floor select does.</summary>
        void EnterTowerLevel()
        {
            TutorialManager.Instance.IsTutorialLevelFinish = true;
            TutorialManager.Instance.IsTutorialUIFInish = true;
            Profile.UnlockLevel("tower_01_level_01_normal", 6);
            GameManager.Instance.Save();
            Run("frames 1");
            GameHost.Boot();
            Run("frames 10");
            GameManager.Instance.SelectedStageId = "tower_01_level_01_normal";
            GameManager.Instance.GotoState(GameManager.State.COMBAT);
            Run("frames 30");
        }

        [Fact]
        public void TrapsHurtOnTheirTimerAHealSpotHealsAOnceTrapFiresOnceAndABrokenChestOpens()
        {
            Run("frames 10");
            Walk("Horizontal", 1, 60);
            Walk("Vertical", -1, 24);
            Run("frames 10");
            float first = Player.HitPoint;
            Assert.Equal(286f, first);
            Run("frames 100");
            Assert.Equal(first, Player.HitPoint);
            Run("frames 120");
            Assert.Equal(first - 14f, Player.HitPoint);

            Walk("Horizontal", -1, 120);
            Run("frames 5");
            Assert.Equal(300f, Player.HitPoint);
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 100f;
            Walk("Vertical", 1, 24);
            Walk("Vertical", -1, 24);
            Run("frames 5");
            Assert.Equal(130f, Player.HitPoint);

            Walk("Vertical", 1, 48);
            Walk("Horizontal", 1, 120);
            Run("frames 10");
            Assert.Equal(116f, Player.HitPoint);
            Walk("Vertical", -1, 24);
            Run("frames 200");
            Walk("Vertical", 1, 24);
            Run("frames 200");
            Assert.Equal(116f, Player.HitPoint);

            Walk("Vertical", -1, 12);
            Walk("Horizontal", -1, 108);
            Assert.False(CombatController.Instance.BoxIsOpen);
            Run(Attack, "frames 20");
            Assert.True(CombatController.Instance.BoxIsOpen);
            Run("frames 60");
            Assert.Null(GameObject.Find("map_forest/trigger6/mechanism"));
            Assert.Empty(Engine.Errors);
        }
    }
}
