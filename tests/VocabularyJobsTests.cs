/*
 * Fills data-driven managers from JSON files and checks the values they return: CraftManager's
 * forge rolls and tables, PotionManager's prices, an AttributeList built from an enemy row, and a
 * SaveDocument round trip through a file. Each component is made and filled inside one
 * Engine.Batch. The tests then call its methods directly, mostly static ones on CraftManager.
 */
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class VocabularyJobsTests : HostTest
    {
        /// <summary>
        /// Creates a GameObject named after T, adds the component and fills its fields from
        /// dataFile in one batch; the captured variable holds the component once Batch returns.
        /// </summary>
        static T Component<T>(string dataFile) where T : MonoBehaviour
        {
            T component = null;
            Engine.Batch(() =>
            {
                component = new GameObject(typeof(T).Name).AddComponent<T>();
                GameData.Fill(component, dataFile);
            });
            return component;
        }

        [Fact]
        public void CraftManagerRollsForgeAttributesAndAnswersTheForgeTables()
        {
            Component<CraftManager>("CraftManager.json");
            Run("frames 1");
            // The rolls run after one frame, with a fixed seed so the 60 rolls repeat the same
            // way.
            UnityEngine.Random.seed = 3;

            HashSet<EW_HIT_PARAMS> rolled = new HashSet<EW_HIT_PARAMS>();
            for (int i = 0; i < 60; i++)
            {
                // Level 2 weapon rolls with only attack allowed give only fire damage or crit
                // chance, and every fire roll lies between 6 and 12.
                EquipAttributes weapon = CraftManager.GenerateWeaponCraft(2, new List<string> { "attack" });
                rolled.Add(weapon.HitParames);
                if (weapon.HitParames == EW_HIT_PARAMS.FIRE_DAMAGE) Assert.InRange(weapon.HitValues, 6f, 12f);
            }
            Assert.Equal(new HashSet<EW_HIT_PARAMS> { EW_HIT_PARAMS.FIRE_DAMAGE, EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE }, rolled);

            // A level 1 armor roll with def and fire_resist comes out as hit points from 10 to 20,
            // and _attStr keeps the name key of that roll.
            EquipAttributes armor = CraftManager.GenerateArmorCraft(1, new List<string> { "def", "fire_resist" });
            Assert.Equal(EW_HIT_PARAMS.HITPOINT, armor.HitParames);
            Assert.InRange(armor.HitValues, 10f, 20f);
            Assert.Equal("IDS_ATT_HP", CraftManager._attStr);

            // Forge level 3 costs 3 elements with a 0.7 success rate; level 6 gives null, and
            // level 0 has no effect.
            Assert.Equal(3, CraftManager.GetForgeCost(3)._elementCost);
            Assert.Equal(0.7f, CraftManager.GetForgeCost(3)._successRate, 3);
            Assert.Null(CraftManager.GetForgeCost(6));
            Assert.Equal(10, CraftManager.GetForgeAddSuccessCost(2)._hcCost);
            Assert.Equal(0.3f, CraftManager.GetForgeEffect(3), 3);
            Assert.Equal(0f, CraftManager.GetForgeEffect(0));
            Assert.True(CraftManager.GetForgeHasNewAttribute(1));
            Assert.Equal("IDS_ATT_FIRE", CraftManager.GetWeaponAttName("fire_att"));
            Assert.Equal("IDS_ATT_HP", CraftManager.GetArmorAttName("hp"));
            Assert.Equal(2.5f, CraftManager.GetWeaponAttValue(EW_HIT_PARAMS.FIRE_DAMAGE, 3), 3);
        }

        [Fact]
        public void PotionPriceComesFromTheTableOrIsMinusOne()
        {
            PotionManager potions = Component<PotionManager>("PotionManager.json");
            // A level missing from the table gives -1.
            Assert.Equal(100, potions.GetHpPotionPrice(2));
            Assert.Equal(-1, potions.GetHpPotionPrice(99));
        }

        [Fact]
        public void AttributeListTakesAnEnemyRowFromTheData()
        {
            EnemyDataManager enemies = new EnemyDataManager(GameData.Load<EnemyDataBase>("enemies.json"));
            AttributeList list = ScriptableObject.CreateInstance<AttributeList>();
            // setData copies the orc_elite row into the attribute array by ATTRIBUTE_INDEX, and
            // asking for an unknown enemy gives null.
            list.setData(enemies["orc_elite"]);

            Assert.Equal(400f, list._attribute[(int)ATTRIBUTE_INDEX.MAX_HP]);
            Assert.Equal(0.1f, list._attribute[(int)ATTRIBUTE_INDEX.CRIT_CHANCE], 4);
            Assert.Equal(0.5f, list._attribute[(int)ATTRIBUTE_INDEX.CRIT_DAMAGE], 4);
            Assert.Equal(25f, list._attribute[(int)ATTRIBUTE_INDEX.ATTACK_DAMAGE]);
            Assert.Equal(4f, list._attribute[(int)ATTRIBUTE_INDEX.T4_RESIST]);
            Assert.Equal(6f, list._attribute[(int)ATTRIBUTE_INDEX.T4_DAMAGE]);
            Assert.Null(enemies["dragon"]);
        }

        [Fact]
        public void SaveDocumentGivesBackTheSameValuesAndTypes()
        {
            ItemInfo info = new ItemInfo { Id = 101, IsEquiped = true };
            EquipAttList attributes = ScriptableObject.CreateInstance<EquipAttList>();
            attributes.AddParam(EW_HIT_PARAMS.PHYSICAL_DAMAGE, 12f, true);
            // The second parameter is given by name and is not natural, so the round trip must
            // keep the enum, the value and the flag.
            attributes.AddParam("FIRE_DAMAGE", 2.5f, false);

            SaveDocument document = new SaveDocument { Version = 3 };
            SaveObject infoObject = new SaveObject();
            info.Save(infoObject, document);
            document.Root["Info"] = infoObject;
            SaveObject listObject = new SaveObject();
            attributes.Save(listObject, document);
            document.Root["AttList"] = listObject;
            document.Root["Name"] = "hero";
            string path = Path.Combine(DataDir, "doc");
            Assert.True(document.Save(path));

            // Loading restores the version and root values; a missing key reads as null, and
            // nested objects come back as SaveObject for ItemInfo and EquipAttList to read.
            SaveDocument loaded = SaveDocument.Load(path);
            Assert.Equal(3, loaded.Version);
            Assert.Equal("hero", loaded.Root["Name"]);
            Assert.Null(loaded.Root["Missing"]);
            ItemInfo infoBack = new ItemInfo();
            infoBack.Load((SaveObject)loaded.Root["Info"], loaded);
            Assert.Equal(101, infoBack.Id);
            Assert.True(infoBack.IsEquiped);
            EquipAttList listBack = ScriptableObject.CreateInstance<EquipAttList>();
            listBack.Load((SaveObject)loaded.Root["AttList"], loaded);
            Assert.Equal(2, listBack._equipAttributes.Length);
            Assert.Equal(EW_HIT_PARAMS.FIRE_DAMAGE, listBack._equipAttributes[1].HitParames);
            Assert.Equal(2.5f, listBack._equipAttributes[1].HitValues);
            Assert.False(listBack._equipAttributes[1].IsNature);

            // A path with no file loads as null.
            Assert.Null(SaveDocument.Load(Path.Combine(DataDir, "none")));
        }
    }
}
