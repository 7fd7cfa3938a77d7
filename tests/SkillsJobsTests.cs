using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkillsJobsTests : HostTest
    {
        const string Buttons = "combatScene/HUD/Buttons(Clone)/";

        static ActionController Player { get { return CombatController.Instance.PlayerControllers[0]; } }

        static EW_STATE_LIST State(ActionController actor) { return (EW_STATE_LIST)actor.CurrentState; }

        /// <summary>A new game: the player walks (pad and frames, such as "Horizontal -1", "84") into a side road's trigger; the enemy it spawns.</summary>
        static ActionController Meet(params string[] walks)
        {
            Run("frames 6");
            for (int i = 0; i < walks.Length; i += 2)
                Run("axis " + walks[i], "frames " + walks[i + 1], "axis " + walks[i].Split(' ')[0] + " 0");
            Run("frames 1");
            ActionController enemy = CombatController.Instance.Enemys[0];
            enemy.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] = 0f;
            return enemy;
        }

        /// <summary>
        /// The orc guard, come up to the player and struck once; from then on it strikes only when
        /// told, and guards at this chance.
        /// </summary>
        static ActionController MeetTheGuard(int guardChance)
        {
            ActionController guard = Meet("Horizontal -1", "84");
            Player.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] = 0f;
            guard.GetComponentInChildren<AutoDefense>()._parryChance = guardChance;
            RunUntil(() => State(guard) == EW_STATE_LIST.STATE_ATTACK, 90);
            guard.AI_NPC._holdTimeInIdle = 100f;
            Run("frames 30");
            return guard;
        }

        static void Strike(ActionController enemy)
        {
            enemy.AI_NPC.CommandEvent(COMMAND_TYPE.KEY_PRESS, ButtonInput.BUTTONID.ATTACK);
            enemy.AI_NPC.CommandEvent(COMMAND_TYPE.KEY_RELEASE, ButtonInput.BUTTONID.ATTACK);
            Run("frames 3");
        }

        static void RunUntil(System.Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++) Run("frames 1");
        }

        [Fact]
        public void HoldingBlockParriesAStrikeInTheWindowBlocksOneAfterItAndAFailedBlockLocksTheButton()
        {
            ActionController guard = MeetTheGuard(0);
            WarriorDefense defense = Player.GetComponentInChildren<WarriorDefense>();
            float hp = Player.HitPoint;
            Player.PowerPoint = 50f;
            Run("key JoystickButton1 down", "frames 2");
            Assert.Equal(EW_STATE_LIST.STATE_DEFENCE, State(Player));

            // inside the parry window: the rage comes back, the strike back staggers and its shot hits
            Strike(guard);
            Assert.Equal(EW_DEFENCE_ACTION.PARRYATT, defense.DefenseStep);
            Assert.Contains("combatScene/HUD/RageRecover: +5", Run("show"));
            Assert.Equal(hp, Player.HitPoint);
            Assert.Equal(EW_STATE_LIST.STATE_HURT, State(guard));
            Run("frames 3");
            Assert.NotNull(GameObject.Find("bullet_wave(Clone)"));
            // the shot's (10 + the sword's 12) less the orc's armour 3; the swing's 12 less 3 at the guard's scale 1
            Assert.Equal(150f - 19f - 9f, guard.HitPoint);
            // the rage given back and the player's own hits of the strike back, its stagger and its swing
            Assert.Equal(65f, Player.PowerPoint);

            // past the window a block costs the rage and recoils
            Run("key JoystickButton1 up", "frames 30", "key JoystickButton1 down", "frames 20");
            Strike(guard);
            Assert.Equal(EW_DEFENCE_ACTION.RECOIL, defense.DefenseStep);
            Assert.Equal(45f, Player.PowerPoint);
            Assert.Equal(hp, Player.HitPoint);

            // with too little rage the block fails: no rage left, the button locked for 5 s
            Player.PowerPoint = 10f;
            Run("frames 20");
            Strike(guard);
            Assert.Equal(EW_DEFENCE_ACTION.FAIL, defense.DefenseStep);
            Assert.Equal(0f, Player.PowerPoint);
            Assert.Contains(Buttons + "Skill2Button/CD_Text: 5", Run("show"));
            Run("key JoystickButton1 up", "frames 40", "tap " + Buttons + "Skill2Button", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, State(Player));
            Assert.Contains(Buttons + "Skill2Button/CD_Text: 4", Run("show"));
            Run("frames 110");
            Assert.DoesNotContain("CD_Text", Run("show"));
            Run("tap " + Buttons + "Skill2Button", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_DEFENCE, State(Player));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void InTheBlockLessonOnlyTheGuardButtonWorksAndHoldingItEndsTheLesson()
        {
            Run("frames 6", "axis Vertical 1", "frames 42", "axis Vertical 0", "axis Horizontal -1", "frames 56", "axis Horizontal 0", "frames 2");
            Assert.True(TutorialManager.Instance.IsTutorialBlock);
            Run("tap " + Buttons + "AttackButton", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, State(Player));
            Run("tap " + Buttons + "Skill2Button", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_DEFENCE, State(Player));
            Assert.True(TutorialManager.Instance.IsTutorialBlockFinish);
            Assert.Null(GameObject.Find("BlockArrow(Clone)"));
        }

        [Fact]
        public void AGuardingEnemyBlocksThePlayersHitsAndAfterMoreThanItsLimitStrikesBackAllRound()
        {
            ActionController guard = MeetTheGuard(100);
            AutoDefense defense = guard.GetComponentInChildren<AutoDefense>();
            float hp = Player.HitPoint;
            List<string> steps = new List<string>();
            for (int swing = 0; swing < 4; swing++)
            {
                guard.transform.position = Player.transform.position + Player.transform.forward * 1.5f;
                Run("tap " + Buttons + "AttackButton", "frames 4");
                steps.Add(defense.DefenseStep + " " + defense.AttackReceived);
                Run("frames 16");
            }
            // the first hit raises the guard, the next two recoil, the one past the limit (2) strikes back
            Assert.Equal(new[] { "READY 0", "RECOIL 1", "RECOIL 2", "PARRYATT 3" }, steps.ToArray());
            Assert.Equal(150f, guard.HitPoint);
            // the orc's 12 less the player's armour 6, at the guard's scale 1.5
            Assert.Equal(hp - 9f, Player.HitPoint);
            Run("frames 30");
            Assert.NotEqual(EW_STATE_LIST.STATE_DEFENCE, State(guard));
            Assert.Equal(1f, guard.Hit_Params[(int)EW_HIT_PARAMS.DEFENSE_DMG_SCALE]);
        }

        [Fact]
        public void HoldingChargeRaisesItsLevelAndLettingGoSpendsTheRageFiresTheLevelsShotAndStartsTheCooldown()
        {
            Run("frames 6");
            ChargeBase charge = Player.GetComponentInChildren<ChargeBase>();
            Player.PowerPoint = 29f;
            Run("key JoystickButton4 down", "frames 3", "key JoystickButton4 up", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, State(Player));

            Player.PowerPoint = 100f;
            Run("key JoystickButton4 down", "frames 30");
            Assert.Equal(EW_STATE_LIST.STATE_CHARGING, State(Player));
            Assert.Equal(1, charge.CurrentChargingLv);
            string screen = Run("show");
            Assert.Contains("playing: charge_lv1", screen);
            Assert.Contains("playing: charging_loop", screen);
            Assert.Equal(44f, Camera.main.fov);
            Run("frames 25");
            Assert.Equal(2, charge.CurrentChargingLv);
            Assert.Contains("playing: charge_lv2", Run("show"));

            Run("key JoystickButton4 up", "frames 2");
            Assert.Equal(70f, Player.PowerPoint);
            Assert.NotNull(GameObject.Find("bullet_chain(Clone)"));
            screen = Run("show");
            Assert.Contains(Buttons + "Skill3Button/CD_Text: 8", screen);
            Assert.DoesNotContain("charging_loop", screen);
            // 8 s less 1.5 s shows as 7, the seconds rounded up
            Run("frames 45");
            Assert.Contains(Buttons + "Skill3Button/CD_Text: 7", Run("show"));
            Run("key JoystickButton4 down", "frames 3", "key JoystickButton4 up", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, State(Player));
            Assert.Equal(70f, Player.PowerPoint);

            Run("frames 195");
            Assert.DoesNotContain("CD_Text", Run("show"));
            Run("key JoystickButton4 down", "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_CHARGING, State(Player));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ADashingEnemyHomesOnThePlayerHitsSplashesAtItsShareAndGoesBackToItsAI()
        {
            ActionController boar = Meet("Horizontal 1", "84");
            RunUntil(() => State(boar) == EW_STATE_LIST.STATE_DASH, 60);
            Assert.Equal(EW_STATE_LIST.STATE_DASH, State(boar));
            Assert.Equal(-1f, boar.transform.forward.x, 2);
            // the player steps aside; the rushing boar turns after it
            Run("axis Vertical 1", "frames 6", "axis Vertical 0");
            RunUntil(() => Player.HitPoint < 300f, 60);
            Assert.True(boar.transform.forward.z > 0.05f);
            // its 30 less the player's armour 6, then the splash at half: 15 less 6
            Assert.Equal(300f - 24f, Player.HitPoint);
            Run("frames 2");
            Assert.Equal(300f - 24f - 9f, Player.HitPoint);
            RunUntil(() => State(boar) != EW_STATE_LIST.STATE_DASH, 60);
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, State(boar));
            Assert.Empty(Engine.Errors);
        }

        static List<BulletBase> Bullets(string name)
        {
            List<BulletBase> found = new List<BulletBase>();
            foreach (BulletBase bullet in Object.FindObjectsOfType(typeof(BulletBase)))
                if (bullet.name == name) found.Add(bullet);
            return found;
        }

        /// <summary>Faces the player along +x, where no trigger stands within a shot's reach, and charges for frames.</summary>
        static void ChargeFacingRight(int frames)
        {
            Run("frames 6", "axis Horizontal 1", "frames 1", "axis Horizontal 0", "frames 6");
            Player.PowerPoint = 100f;
            Run("key JoystickButton4 down", "frames " + frames, "key JoystickButton4 up", "frames 2");
        }

        [Fact]
        public void AShotFliesWithItsSpeedAndGravityAndEndsOnTheGround()
        {
            ChargeFacingRight(30);
            BulletBase shot = Bullets("bullet_slash(Clone)")[0];
            Vector3 start = shot.transform.position;
            Run("frames 10");
            Vector3 flown = shot.transform.position - start;
            // 12 m/s for a third of a second, falling faster each frame at 0.03 of gravity
            Assert.Equal(4f, flown.x, 1);
            Assert.InRange(flown.y, -0.25f, -0.18f);
            Vector3 last = start;
            RunUntil(() => { if (shot) last = shot.transform.position; return !shot; }, 30);
            Assert.False(shot);
            // down on the ground well before its life of 1.5 s, with the hit's sound
            Assert.InRange(last.x, 9f, 10.5f);
            Assert.InRange(last.y, 0f, 0.3f);
            Assert.Contains("playing: bullet_hit", Run("show"));
        }

        [Fact]
        public void AShotThatGoesThroughHitsUpToItsHitLimit()
        {
            Run("frames 6", "axis Vertical 1", "frames 30", "axis Vertical 0", "frames 6");
            List<ActionController> enemies = CombatController.Instance.Enemys;
            for (int i = 0; i < 3; i++)
            {
                enemies[i].SetNextState(EW_STATE_LIST.STATE_THREADHOLD);
                enemies[i].transform.position = Player.transform.position + new Vector3(0, 0, 3 + 2 * i);
            }
            Player.PowerPoint = 100f;
            Run("key JoystickButton4 down", "frames 70", "key JoystickButton4 up", "frames 20");
            // the level-3 shot: (30 + the sword's 12) less armour 2, through two of the three
            Assert.Equal(new[] { 60f, 40f, 400f }, enemies.ConvertAll(e => e.HitPoint).ToArray());
            Assert.Empty(Bullets("bullet_wave(Clone)"));
        }

        [Fact]
        public void AnEmitterFiresItsShotAtItsIntervalAndThenGoes()
        {
            ChargeFacingRight(50);
            BulletBase emitter = Bullets("bullet_chain(Clone)")[0];
            HashSet<BulletBase> sparks = new HashSet<BulletBase>();
            int frames = 0;
            for (; frames < 40 && emitter; frames++)
            {
                sparks.UnionWith(Bullets("bullet_wave(Clone)"));
                Run("frames 1");
            }
            Assert.False(emitter);
            // one at once, then one each time more than 200 ms has passed, for the second it lasts
            Assert.InRange(frames, 30, 34);
            Assert.Equal(6, sparks.Count);
        }

        /// <summary>Walks back and right into the spider's trigger, then steps back left for frames; the spider.</summary>
        static ActionController MeetTheSpider(int back)
        {
            ActionController spider = Meet("Vertical -1", "42", "Horizontal 1", "84");
            Run("axis Horizontal -1", "frames " + back, "axis Horizontal 0", "frames 1");
            return spider;
        }

        [Fact]
        public void AnExplodingShotHitsAndDamagesTheTargetInEachOfItsRings()
        {
            MeetTheSpider(12);
            RunUntil(() => Player.HitPoint < 300f, 90);
            Assert.Contains("playing: bomb_boom", Run("show"));
            // the bomb 5 less armour 6 is at least 1; the rings (20 and 10 less 6) each add the bomb's 5
            Assert.Equal(300f - 1f - 19f - 9f, Player.HitPoint);
        }

        [Fact]
        public void AGuardBlocksADirectShotAndInTheWindowParriesItWithAShotOfItsOwn()
        {
            ActionController spider = Meet("Vertical -1", "42", "Horizontal 1", "93");
            RunUntil(() => Bullets("bullet_web(Clone)").Count > 0, 90);
            BulletBase web = Bullets("bullet_web(Clone)")[0];
            RunUntil(() => web.transform.position.x - Player.transform.position.x < 2.5f, 30);
            WarriorDefense defense = Player.GetComponentInChildren<WarriorDefense>();
            Run("key JoystickButton1 down");
            RunUntil(() => Bullets("bullet_slash(Clone)").Count > 0, 20);
            // the far shot of a parried shot; the web neither hurt nor caught the player
            Assert.Equal(EW_DEFENCE_ACTION.PARRYATT1, defense.DefenseStep);
            Assert.Equal(300f, Player.HitPoint);
            Assert.False(Player.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN));
            Assert.Contains("combatScene/HUD/RageRecover: +5", Run("show"));
            // the shot flies on past the parried web to the spider
            Run("frames 20");
            Assert.Equal(65f, spider.HitPoint);
        }

        [Fact]
        public void AWebThatLandsStaysAsAFreezingAreaForItsTime()
        {
            MeetTheSpider(0);
            RunUntil(() => Bullets("bullet_web(Clone)").Count > 0, 60);
            BulletBase web = Bullets("bullet_web(Clone)")[0];
            Run("frames 15");
            Assert.Equal(300f, Player.HitPoint);
            Assert.True(web.transform.position.y < 0.5f);
            Run("axis Horizontal 1");
            RunUntil(() => Player.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN), 20);
            Vector3 caught = Player.transform.position;
            Run("frames 10", "axis Horizontal 0");
            // caught: it cannot move on, and the web's 2 less armour 6 is at least 1
            Assert.True(Player.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN));
            Assert.Equal(caught, Player.transform.position);
            Assert.Equal(299f, Player.HitPoint);
            Run("frames 120");
            Assert.True(web);
            RunUntil(() => !web, 60);
            Assert.False(web);
        }

        [Fact]
        public void TheGuardsLevelsSavedInTheProfileRaiseTheRageGivenBackAndTheStrikeBacksDamage()
        {
            SaveDocument document = GameData.Load<SaveDocumentAsset>("initial_save.json").Document;
            SaveObject levels = (SaveObject)((SaveObject)document.Root["PlayerProfile"])["SkillUpgradeLevels"];
            levels["defense_damage"] = 4;
            levels["defense_rage"] = 1;
            document.Save(Path.Combine(DataDir, "savegame"));
            GameHost.Boot();

            ActionController guard = MeetTheGuard(0);
            Player.PowerPoint = 50f;
            Run("key JoystickButton1 down", "frames 2");
            Strike(guard);
            Assert.Contains("combatScene/HUD/RageRecover: +6", Run("show"));
            Run("frames 3");
            // the shot's 19; the swing's 12 less 3 at the damage level's scale 2
            Assert.Equal(150f - 19f - 18f, guard.HitPoint);
        }
    }
}
