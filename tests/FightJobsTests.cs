/*
 * Plays the combat level through host commands and checks movement, the attack chain, damage and
 * critical hits, enemy spawning, AI and pooling, HUD bars and the timer, actor materials, area
 * damage, freeze ticks, gamepad release and effect lifetimes. No test here boots the host: each
 * expects combatScene with its player to be running from the start. Player is the first player
 * controller. EnterSpawnTrigger walks forward into the trigger that spawns three enemies.
 * SwingUntilAHit taps the attack button until some enemy loses hit points and reports them with
 * their earlier values, which the damage and kill tests rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FightJobsTests : HostTest
    {
        /// <summary>
        /// Taps the HUD attack button by its object path in the scene.
        /// </summary>
        const string AttackButton = "tap combatScene/HUD/Buttons(Clone)/AttackButton";

        static ActionController Player { get { return CombatController.Instance.PlayerControllers[0]; } }

        static bool Plays(ActionController actor, string clip)
        {
            // The Animation is looked up in the actor's children as well as on the actor itself.
            return actor.GetComponentInChildren<Animation>().IsPlaying(clip);
        }

        /// <summary>A new game in the tutorial level, walked into the spawn trigger: three enemies.</summary>
        static List<ActionController> EnterSpawnTrigger(int loadFrames = 0)
        {
            // With the default of 0 the first command runs no frames. Vertical 1 is held for 30
            // frames (one second), released, and 6 frames follow for the spawn.
            Run("frames " + loadFrames, "axis Vertical 1", "frames 30", "axis Vertical 0", "frames 6");
            return CombatController.Instance.Enemys;
        }

        [Fact]
        public void ThePadMovesThePlayerInCameraSpaceAndTheAttackButtonPlaysTheAttacksInTurn()
        {
            // The player starts at (0, 0, -20), and the camera sits 9 above and 10 behind at (0,
            // 9, -30).
            string screen = Run("frames 6", "show");
            Assert.Contains("actor combatScene/Player: position (0.0, 0.0, -20.0) hp 300 state STATE_IDLE", screen);
            Assert.Contains("camera: position (0.0, 9.0, -30.0)", screen);

            // Fifteen frames (0.5 s) of Horizontal 1 move the player 2.5 along x, which is 5 units
            // a second, and the camera keeps the same x.
            screen = Run("axis Horizontal 1", "frames 15", "show");
            Assert.Contains("actor combatScene/Player: position (2.5, 0.0, -20.0) hp 300 state STATE_RUN", screen);
            Assert.Contains("camera: position (2.5, 9.0, -30.0)", screen);
            // Ten frames after letting go, the player is idle and the camera has eased on to x =
            // 3.2.
            screen = Run("axis Horizontal 0", "frames 10", "show");
            Assert.Contains("state STATE_IDLE", screen);
            Assert.Contains("camera: position (3.2, 9.0, -30.0)", screen);

            // Each tap that comes within 16 frames of the last one plays the next attack: attack1,
            // attack2, then attack3.
            Run(AttackButton, "frames 3");
            Assert.True(Plays(Player, "attack1"));
            Run(AttackButton, "frames 16");
            Assert.True(Plays(Player, "attack2"));
            Run(AttackButton, "frames 16");
            Assert.True(Plays(Player, "attack3"));
            // Twenty frames with no tap bring the player back to idle.
            Run("frames 20");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, (EW_STATE_LIST)Player.CurrentState);

            // Gamepad button 0 starts the same attack as the HUD button.
            Run("key JoystickButton0 down", "frames 2", "key JoystickButton0 up", "frames 2");
            Assert.True(Plays(Player, "attack1"));
            Run("frames 20");

            // With the attack button state off, a tap does nothing. With _attack false in the HUD
            // state, the button leaves the screen and taps still do nothing.
            CombatController.Instance._buttonInput.SetButtonState(ButtonInput.BUTTONID.ATTACK, false);
            Run(AttackButton, "frames 3");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, (EW_STATE_LIST)Player.CurrentState);
            CombatController.Instance.SetHudState(new HudState { _attack = false });
            Run(AttackButton, "frames 3");
            Assert.DoesNotContain("AttackButton", Run("show"));
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, (EW_STATE_LIST)Player.CurrentState);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Swings until a swing hits; the enemies it hit and the hit points each had before.</summary>
        static Dictionary<ActionController, float> SwingUntilAHit(List<ActionController> enemies)
        {
            // Starts with each enemy's hit points before the first swing.
            Dictionary<ActionController, float> before = new Dictionary<ActionController, float>();
            foreach (ActionController enemy in enemies) before[enemy] = enemy.HitPoint;
            // 160 frames with a tap every 16 frames give at most ten swings; if none lands, the
            // dictionary returned is empty.
            for (int frame = 0; frame < 160; frame++)
            {
                if (frame % 16 == 0) Run(AttackButton);
                Run("frames 1");
                // Enemies whose hit points did not change are dropped, so whatever remains was
                // hurt during this frame and keeps its value from before.
                foreach (ActionController enemy in enemies)
                    if (enemy.HitPoint == before[enemy]) before.Remove(enemy);
                if (before.Count > 0) return before;
                // Nothing was hit yet, so the snapshot is taken again in full, putting back the
                // entries dropped above, before the next frame.
                foreach (ActionController enemy in enemies) before[enemy] = enemy.HitPoint;
            }
            return new Dictionary<ActionController, float>();
        }

        [Fact]
        public void AMeleeHitTakesTheAttackLessTheDefenceAndACritShowsTheBadgeAndShakesTheCamera()
        {
            List<ActionController> enemies = EnterSpawnTrigger(6);
            Run("frames 90");
            PackedSprite badge = EZCriticalBar.Instance._criticalPanel;
            Assert.True(badge.IsHidden());
            // A crit chance of 0 makes the first swings land plain hits, so the badge must stay
            // hidden.
            Player.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] = 0f;
            Dictionary<ActionController, float> hit = SwingUntilAHit(enemies);
            Assert.NotEmpty(hit);
            // sword 12 less armour 2, times the damage scale 1
            foreach (KeyValuePair<ActionController, float> enemy in hit) Assert.Equal(enemy.Value - 10f, enemy.Key.HitPoint);
            Assert.NotNull(GameObject.Find("hit_spark(Clone)"));
            Assert.Contains("playing: hit_normal", Run("show"));
            Assert.True(badge.IsHidden());

            // A crit chance of 1 makes the next hit critical: the badge shows, the main camera
            // plays shake1 and the critical sound plays.
            Player.Hit_Params[(int)EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE] = 1f;
            Assert.NotEmpty(SwingUntilAHit(enemies));
            Assert.False(badge.IsHidden());
            Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("shake1"));
            Assert.Contains("playing: hit_critical", Run("show"));
        }

        [Fact]
        public void EnemiesSpawnWithTheirMarksChaseAndHitThePlayerAndDieBackIntoThePool()
        {
            List<ActionController> enemies = EnterSpawnTrigger(6);
            // The trigger spawns these three in this order, each with its own arrow mark and blood
            // bar; the elite's name label reads Orc Chief.
            Assert.Equal(new[] { "goblin(Clone)", "wolf(Clone)", "orc_elite(Clone)" }, enemies.ConvertAll(e => e.name).ToArray());
            Assert.Equal(3, Object.FindObjectsOfType(typeof(Arrow)).Length);
            Assert.Equal(3, Object.FindObjectsOfType(typeof(EZBloodBar)).Length);
            Assert.Contains("MonsterName(Clone)/name: Orc Chief", Run("show"));
            foreach (ActionController enemy in enemies) Assert.Same(Player, enemy.AI_NPC.TargetActor);

            // Thirty frames later the goblin is running and nearer to the player; after 150 more
            // frames the player has been hurt.
            float far = (enemies[0].transform.position - Player.transform.position).magnitude;
            Run("frames 30");
            Assert.Equal(EW_STATE_LIST.STATE_RUN, (EW_STATE_LIST)enemies[0].CurrentState);
            Assert.True((enemies[0].transform.position - Player.transform.position).magnitude < far);
            Run("frames 150");
            Assert.True(Player.HitPoint < 300f);

            ActionController elite = enemies[2];
            // a hit first, so the elite's bar eases down
            elite.OnHurtRegion((Attacker)Player._currentWeapon[0], EW_HIT_TYPE.NORMAL);
            Run("frames 10");
            // One hit point each makes any landed hit a kill, and the player is restored to 300 so
            // that it survives the swings.
            foreach (ActionController enemy in enemies) enemy.Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 300f;
            // The elite is put 1.5 in front of the player, inside the swing, and up to three
            // rounds of swings follow.
            elite.transform.position = Player.transform.position + Player.transform.forward * 1.5f;
            for (int i = 0; i < 3 && elite.IsAlive; i++) SwingUntilAHit(enemies);
            Assert.False(elite.IsAlive);
            Assert.DoesNotContain("Orc Chief", Run("show"));
            // A dead enemy gives up its blood bar and arrow, so both counts equal the number still
            // alive.
            int alive = enemies.FindAll(e => e.IsAlive).Count;
            Assert.Equal(alive, Object.FindObjectsOfType(typeof(EZBloodBar)).Length);
            Assert.Equal(alive, Object.FindObjectsOfType(typeof(Arrow)).Length);
            // Fifty frames later the fallen elite has left the enemy list and the screen.
            Run("frames 50");
            Assert.DoesNotContain(elite, CombatController.Instance.Enemys);
            Assert.DoesNotContain("orc_elite", Run("show"));
            // a new elite takes the fallen one's bar from the pool, drawn full
            GameManager.Instance.SpawnEnemy("orc_elite", Vector3.zero, Quaternion.identity);
            Run("frames 1");
            // The bar is found by its clone name. The centre width equals the upper width, so no
            // easing is carried over from the fallen elite.
            EZBloodBar bar = (EZBloodBar)System.Array.Find(Object.FindObjectsOfType(typeof(EZBloodBar)), b => b.name == "EliteBloodBar(Clone)");
            Assert.Equal(bar._up.width, bar._center.width);
            Assert.Empty(Engine.Errors);
        }

        static int Seconds(string mss)
        {
            // "m:ss" becomes seconds, for example "1:05" gives 65.
            string[] parts = mss.Split(':');
            return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
        }

        [Fact]
        public void TheHudBarsFollowThePlayerTheTimerCountsAsMinutesAndSecondsAndAHurtFlashes()
        {
            Assert.Contains("combatScene/HUD/Panel/time: 0:00", Run("frames 6", "show"));
            HUD hud = CombatController.Instance._hud;
            HUD_PLAYER_INFO bars = hud.playersHudInfo[0];
            // The HP bar is 100 wide at 300 of 300 hit points; 150 hit points gives 50, as
            // asserted after one frame below.
            Assert.Equal(100f, bars._hpBarUp.width);
            Assert.Equal(0f, hud._headRed.Color.a);

            EnterSpawnTrigger();
            // Waits up to 300 frames for the first hurt. The red flash shows 3 frames later and is
            // gone 15 frames after that.
            for (int i = 0; i < 300 && Player.HitPoint == 300f; i++) Run("frames 1");
            Run("frames 3");
            Assert.True(hud._headRed.Color.a > 0f);
            Assert.True(hud._frameRed.Color.a > 0f);
            Run("frames 15");
            Assert.Equal(0f, hud._headRed.Color.a);

            Player.Hit_Params[(int)EW_HIT_PARAMS.HP] = 150f;
            Player.PowerPoint = 50f;
            Run("frames 1");
            // a drop shows at once on the upper bar and the centre follows; a rise grows both
            Assert.Equal(50f, bars._hpBarUp.width);
            // Power set to 50 grows the energy bar a little each frame: between 1 and 10 after one
            // frame, and about 50 (44 to 56) after 61.
            Assert.InRange(bars._energyBarUp.width, 1f, 10f);
            Run("frames 60");
            // After 60 frames the centre HP bar has eased down to within 6 of the upper bar's 50.
            Assert.InRange(bars._hpBarCenter.width, bars._hpBarUp.width, bars._hpBarUp.width + 6f);
            Assert.InRange(bars._energyBarUp.width, 44f, 56f);
            int seconds = Seconds(hud._time.Text);
            // 1800 frames at 30 a second are 60 seconds, so the timer moves on by exactly 60.
            Assert.Matches(@"combatScene/HUD/Panel/time: \d+:\d\d", Run("frames 1800", "show"));
            Assert.Equal(seconds + 60, Seconds(hud._time.Text));
        }

        [Fact]
        public void ActorsRegisterTheirMaterialsFlashOnAHitFadeOnDeathAndTheMapStartsItsMusic()
        {
            // The map starts its battle_01 music within the first frames.
            Assert.Contains("playing: battle_01", Run("frames 6", "show"));
            MaterialManager materials = MaterialManager.Instance;
            // the elite's group (1) reads the shader sets 4 to 7: given a look of its own
            Shader eliteLook = Shader.Find("elite");
            // Slot 0 of each shader set from 4 to 7 gets a material with the elite shader before
            // any enemy spawns.
            for (int i = 4; i < 8; i++) materials._shaderSets[i].shaderLib[0].mat = new Material(eliteLook);
            List<ActionController> enemies = EnterSpawnTrigger();
            Assert.True(materials.IsRegistered(Player.gameObject));
            Assert.True(materials.IsRegistered(enemies[0].gameObject));
            // The orc chief's first material uses that shader and the goblin's does not.
            Assert.Same(eliteLook, materials.GetTopoMaterial(enemies[2].gameObject)[0].shader);
            Assert.NotSame(eliteLook, materials.GetTopoMaterial(enemies[0].gameObject)[0].shader);

            // The goblin's body material is checked after a hit, which gives it _AttackColor, and
            // after a killing hit at 1 HP, which gives it _Timeline.
            Material body = materials.GetTopoMaterial(enemies[0].gameObject)[0];
            enemies[0].OnHurtRegion((Attacker)Player._currentWeapon[0], EW_HIT_TYPE.NORMAL);
            Run("frames 1");
            Assert.True(body.HasProperty("_AttackColor"));
            enemies[0].Hit_Params[(int)EW_HIT_PARAMS.HP] = 1f;
            enemies[0].OnHurtRegion((Attacker)Player._currentWeapon[0], EW_HIT_TYPE.NORMAL);
            Run("frames 1");
            Assert.True(body.HasProperty("_Timeline"));
        }

        [Fact]
        public void AnEnemyIdMissingFromTheTableLogsAndSpawnsNothing()
        {
            Run("frames 6");
            // Debug.Log writes to standard output in this host, so swapping Console.Out captures
            // the message for the unknown id, and the old writer is put back before the asserts.
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            System.Console.SetOut(log);
            GameObject spawned = GameManager.Instance.SpawnEnemy("dragon", Vector3.zero, Quaternion.identity);
            System.Console.SetOut(console);
            Assert.Null(spawned);
            Assert.Contains("SpawnEnemy:dragon", log.ToString());
            Assert.Empty(CombatController.Instance.Enemys);
        }

        [Fact]
        public void AreaDamageHitsTheTargetsInItsRadiusAndConeOnly()
        {
            List<ActionController> enemies = EnterSpawnTrigger(6);
            foreach (ActionController enemy in enemies) enemy.SetNextState(EW_STATE_LIST.STATE_THREADHOLD);
            // The player is at the origin facing +z. The goblin is 2 ahead, the wolf 2 behind and
            // the elite 6 ahead.
            Player.transform.position = Vector3.zero;
            Player.transform.forward = Vector3.forward;
            enemies[0].transform.position = new Vector3(0, 0, 2);
            enemies[1].transform.position = new Vector3(0, 0, -2);
            enemies[2].transform.position = new Vector3(0, 0, 6);
            float[] before = enemies.ConvertAll(e => e.HitPoint).ToArray();
            Attacker sword = (Attacker)Player._currentWeapon[0];

            // A radius of 3 and a cone of 60 degrees reach only the goblin; the elite is outside
            // the radius.
            AttackRegionSys.FireCapsuleDamage(3f, Vector3.zero, sword, enemies, EW_OBJECT_TYPE.OBJ_ENEMY, 60f);
            Assert.True(enemies[0].HitPoint < before[0]);
            Assert.Equal(before[1], enemies[1].HitPoint);
            Assert.Equal(before[2], enemies[2].HitPoint);

            // Without the angle the whole circle counts, so the wolf behind is hit too, and the
            // elite at 6 still is not.
            AttackRegionSys.FireCapsuleDamage(3f, Vector3.zero, sword, enemies, EW_OBJECT_TYPE.OBJ_ENEMY);
            Assert.True(enemies[1].HitPoint < before[1]);
            Assert.Equal(before[2], enemies[2].HitPoint);
            // With the player as the target type, no enemy is hit.
            AttackRegionSys.FireCapsuleDamage(3f, Vector3.zero, sword, enemies, EW_OBJECT_TYPE.OBJ_PLAYER);
            Assert.Equal(before[2], enemies[2].HitPoint);
        }

        [Fact]
        public void TheOrcChiefsFreezeTicksEachSecondHoldsThePlayerAndDealsItsTotalOverItsTime()
        {
            List<ActionController> enemies = EnterSpawnTrigger(6);
            // the goblin and the wolf wait, so only the orc chief strikes
            enemies[0].AI_NPC._holdTimeInIdle = enemies[1].AI_NPC._holdTimeInIdle = 100f;
            // Waits up to 300 frames for the orc chief's freeze.
            for (int i = 0; i < 300 && !Player.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN); i++) Run("frames 1");
            float hp = Player.HitPoint;
            Vector3 caught = Player.transform.position;
            // data/EliteWeapon.json: 20 over 1.5 s, a tick a second and the rest as the time ends
            Run("axis Horizontal 1", "frames 31");
            // After 31 frames (1.03 s) one tick of 20 / 1.5 = 13.33 has landed, and the player has
            // not moved although Horizontal is held.
            Assert.Equal(hp - 20f / 1.5f, Player.HitPoint, 3);
            Assert.Equal(caught, Player.transform.position);
            Run("frames 15");
            // After 15 more frames (1.53 s in all) the remaining 6.67 has landed, the freeze is
            // over and the held input moves the player right.
            Assert.Equal(hp - 20f, Player.HitPoint, 3);
            Assert.False(Player.HasActionSwitchFlag(ACTION_SWITCH_FLAG.FROZEN));
            Run("frames 30");
            Assert.True(Player.transform.position.x > caught.x);
        }

        [Fact]
        public void AfterAHitAnEnemyRunsAboutOrTauntsAndWhenItsTargetGoesItTakesTheHighestThreat()
        {
            List<ActionController> enemies = EnterSpawnTrigger(6);
            AI ai = enemies[0].AI_NPC;
            // chances of idle 20, running about 30 and taunting 50; after a hit idle is left out
            ai._hasSpecialAction = true;
            // With idle left out after a hit, running about has 30 of 80 and taunting 50 of 80, so
            // 40 draws give both and nothing else.
            ai._chanceForIdle = 20;
            ai._chanceForRunRandom = 30;
            ai._chanceForProvocate = 50;
            AttackBase[] none = new AttackBase[0];
            ai.InitAttackModule(ref none);
            UnityEngine.Random.seed = 5;
            HashSet<EW_STATE_LIST> next = new HashSet<EW_STATE_LIST>();
            for (int i = 0; i < 40; i++) next.Add(ai.GetNextState(EW_STATE_LIST.STATE_ATTACK, true));
            Assert.Equal(new[] { EW_STATE_LIST.STATE_RUNRANDOM, EW_STATE_LIST.STATE_PROVOCATE }, new SortedSet<EW_STATE_LIST>(next));

            // the player starts at 10; the wolf passes it, the elite passes the wolf and then goes
            ai.SetThreat(15f, enemies[1]);
            // Raising the elite's threat to 40 makes it the target; once it is removed, the wolf's
            // 15 is still above the player's 10.
            ai.SetThreat(40f, enemies[2]);
            Assert.Same(enemies[2], ai.TargetActor);
            ai.RemoveThreatTarget(enemies[2]);
            Assert.Same(enemies[1], ai.TargetActor);
        }

        [Fact]
        public void TwoGamepadButtonsLetGoTogetherAreBothReleasedAndAMoveWithCollisionStartsWhereThePlayerIs()
        {
            // Both buttons are released in the same frame, and 30 frames later the player is idle,
            // so neither stayed held.
            Run("frames 6", "key JoystickButton0 down", "frames 2", "key JoystickButton1 down", "frames 2");
            Run("key JoystickButton0 up", "key JoystickButton1 up", "frames 30");
            Assert.Equal(EW_STATE_LIST.STATE_IDLE, (EW_STATE_LIST)Player.CurrentState);

            Run("axis Horizontal 1", "frames 15", "axis Horizontal 0", "frames 10");
            Vector3 walked = Player.transform.position;
            CharController mover = Player.GetComponent<CharController>();
            // With collision turned on, a zero move leaves the player where it walked, so the
            // collision body starts at the player's position.
            mover.EnableCollision(true);
            mover.Move(Vector3.zero);
            Assert.Equal(walked, Player.transform.position);
        }

        /// <summary>An effect of a particle system (1 s) and a custom animation that plays for seconds.</summary>
        static GameObject EffectWithAnimation(float seconds)
        {
            return Engine.Prefab(() =>
            {
                GameObject go = new GameObject("glow");
                ParticlePlayer player = go.AddComponent<ParticlePlayer>();
                player._systemParticles = new[] { go.AddComponent<ParticleSystem>() };
                Animation animation = go.AddComponent<Animation>();
                animation.AddClip(new AnimationClip { name = "glow", length = seconds }, "glow");
                player._customParticles = new[] { animation };
                return go;
            });
        }

        [Fact]
        public void AnEffectLastsWhileItsAnimationPlaysAndANamedEffectOnceOverLetsGoOfItsSlot()
        {
            Run("frames 6");
            Vector3 at = Vector3.zero;
            int pid;
            ParticleManager.Instance.PlayDirectly(EffectWithAnimation(2f), -1, ref at, out pid, null);
            // At 45 frames (1.5 s) the 1 s particle system is done, but the 2 s animation keeps
            // the effect playing; at 65 frames (2.17 s) it is over.
            Run("frames 45");
            Assert.True(ParticleManager.Instance.IsElemPlaying(pid));
            Run("frames 20");
            Assert.False(ParticleManager.Instance.IsElemPlaying(pid));

            // the player's charge effects, by name: the first is over and its slot goes to the second
            ParticleListArray effects = Player.AniViewer._particleListArray;
            string[] names = Player.GetComponentInChildren<ChargeBase>()._chargingEffectNames;
            // Forty frames after the first charge effect starts, it is over and the second takes
            // its slot. Stopping the first by name then leaves the second playing.
            effects.PlayParticle(names[0]);
            Run("frames 40");
            effects.PlayParticle(names[1]);
            Assert.False(effects.IsParticlePlaying(names[0]));
            effects.StopParticle(names[0]);
            Assert.True(effects.IsParticlePlaying(names[1]));
        }

        [Fact]
        public void AVertexColourBlendsInOverItsFadeInAndOutOverTheRestAfterItsFadeOut()
        {
            Run("frames 6");
            GameObject go = new GameObject("tinted");
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.mesh = new Mesh { colors = new Color[2] };
            Animation animation = go.AddComponent<Animation>();
            animation.AddClip(new AnimationClip { name = "start", length = 1f }, "start");
            VertColorAnimation tint = go.AddComponent<VertColorAnimation>();
            tint.mesh = filter;
            tint.start = tint.end = Color.black;
            tint.play = Color.white;
            tint.fadeIn = 0.2f;
            tint.fadeOut = 0.8f;
            animation.Play("start");
            // a tenth of the clip is half the fade in; nine tenths half the fade out
            Run("frames 3");
            // Three frames are 0.1 s, half of the 0.2 s fade in from black to white, so red is
            // 0.5. Twenty-seven more frames make 0.9 s, halfway through the fade out that starts
            // at 0.8, so red is again 0.5.
            Assert.Equal(0.5f, filter.mesh.colors[1].r, 2);
            Run("frames 24");
            Assert.Equal(0.5f, filter.mesh.colors[1].r, 2);
        }
    }
}
