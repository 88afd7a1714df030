/*
 * Checks what starting the plugin leaves behind: the three items and their recipes in ItemManager,
 * their equip status effects, the English tokens and the config file. Each test calls
 * Host.StartPlugin first, which clears those registries and points BepInEx at a fresh temporary
 * config folder, optionally seeded with file text, so the values read back come from that start
 * alone.
 */
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Xunit;
using static ChaosArmor.Tests.Host;

namespace ChaosArmor.Tests
{
    public class PluginTests
    {
        private static CustomItem Item(string name) => ItemManager.Instance.Items.Single(item => item.ItemDrop.m_itemData.m_shared.m_name == name);

        private static string Materials(CustomItem item) =>
            string.Join(", ", item.Recipe.m_resources.Select(requirement => $"{requirement.m_resItem} {requirement.m_amount}/{requirement.m_amountPerLevel}"));

        [Fact]
        public void StartingRegistersThreeItemsThreeStatusEffectsAndSixTokens()
        {
            // StartPlugin cleared the registries, so these counts come from this one start.
            StartPlugin();

            Assert.Equal(3, ItemManager.Instance.Items.Count);
            Assert.Equal(3, ItemManager.Instance.StatusEffects.Count);
            Assert.Equal(6, LocalizationManager.Instance.Translations["English"].Count);
        }

        [Fact]
        public void FirstStartWritesEveryAdminOnlyEntryAndASetValueIsSavedAtOnce()
        {
            var plugin = StartPlugin();
            // Collects every public ConfigEntry<int> field of the plugin; 22 are expected, each
            // tagged admin-only.
            var entries = typeof(RalteVexChaosArmor).GetFields().Select(field => field.GetValue(plugin)).OfType<ConfigEntry<int>>().ToList();
            var path = plugin.Config.ConfigFilePath;

            Assert.Equal(Path.Combine(BepInEx.Paths.ConfigPath, Guid + ".cfg"), path);
            Assert.Equal(new[] { "[Chest Recipe]", "[Helm Recipe]", "[Leggings Recipe]" }, File.ReadAllLines(path).Where(line => line.StartsWith("[")).OrderBy(line => line));
            // Save writes one Key = Value line per bound entry, so 22 such lines means every entry
            // reached the file on first start.
            Assert.Equal(22, File.ReadAllLines(path).Count(line => line.Contains(" = ")));
            Assert.Equal(22, entries.Count(entry => entry.Description.Tags.OfType<ConfigurationManagerAttributes>().Single().IsAdminOnly));

            // SaveOnConfigSet is on by default, so setting Value rewrites the file at once.
            plugin.HelmFlametalCraftAmount.Value = 12;
            Assert.Contains("Flametal Craft = 12", File.ReadAllText(path));
        }

        [Fact]
        public void RecipeTakesEditedValuesKeepsThemInRangeAndFallsBackWhenNoNumber()
        {
            // Through ConfigFile and Bind: 33 is kept, 5000 is clamped to 999, the golem trophy
            // upgrade of -3 is raised to 0, and lots fails to parse, so Fenring keeps its default
            // of 1.
            StartPlugin("[Chest Recipe]\nFlametal Craft = 33\nLeather Scraps Craft = 5000\nStone Golem Trophy Upgrade = -3\nFenring Trophy Craft = lots\n");

            Assert.Equal("Flametal 33/0, TrophyFenring 1/0, TrophySGolem 1/0, LeatherScraps 999/0", Materials(Item("$item_armor_pchaosbodytwo")));
        }

        [Fact]
        public void ThreeArmourPiecesAreCraftedAndRepairedAtTheForgeWithTheDefaultMaterials()
        {
            StartPlugin();

            Assert.All(ItemManager.Instance.Items, item =>
            {
                Assert.Equal(("forge", "forge", 1, true), (item.Recipe.m_craftingStation, item.Recipe.m_repairStation, item.Recipe.m_amount, item.Recipe.m_enabled));
                Assert.Same(item.ItemDrop, item.Recipe.m_item);
            });
            // Materials shows amount/per-level; these are the defaults the edited recipe above
            // departs from.
            Assert.Equal("Flametal 20/0, TrophyFenring 1/0, TrophySGolem 1/1, LeatherScraps 9/0", Materials(Item("$item_armor_pchaosbodytwo")));
            Assert.Equal("Flametal 10/0, LeatherScraps 4/0, YmirRemains 5/2", Materials(Item("$item_legs_pchaoslegs")));
            Assert.Equal("Flametal 8/0, TrophySerpent 1/0, TrophyDraugrElite 2/1, TrophyWraith 1/1", Materials(Item("$item_helmet_pchaosplate")));
        }

        [Fact]
        public void EquippingAPieceGivesThePlayerItsRegisteredStatusEffect()
        {
            StartPlugin();
            var player = NewPlayer();
            SE_Stats Equip(string item)
            {
                var effect = Item(item).ItemDrop.m_itemData.m_shared.m_equipStatusEffect;
                Assert.Contains(ItemManager.Instance.StatusEffects, custom => custom.StatusEffect == effect);
                player.GetSEMan().AddStatusEffect(effect);
                // HaveStatusEffect matches on NameHash, so this passes only when the effect's name
                // hash is the stable hash of its name.
                Assert.True(player.GetSEMan().HaveStatusEffect(effect.name.GetStableHashCode()));
                Assert.Equal(MessageHud.MessageType.Center, effect.m_startMessageType);
                Assert.NotEmpty(effect.m_tooltip);
                Assert.NotEmpty(effect.m_startMessage);
                return (SE_Stats)effect;
            }

            var haze = Equip("$item_armor_pchaosbodytwo");
            Assert.Equal(("HazeEffect", "Hazy Nostalgia", 1.05f, 0.95f, 0.95f), (haze.name, haze.m_name, haze.m_staminaRegenMultiplier, haze.m_jumpStaminaUseModifier, haze.m_runStaminaDrainModifier));
            var echo = Equip("$item_helmet_pchaosplate");
            Assert.Equal(("EchoEffect", "Uncanny Familiarity", 1.1f), (echo.name, echo.m_name, echo.m_healthRegenMultiplier));
            var weightless = Equip("$item_legs_pchaoslegs");
            Assert.Equal(("WeightlessEffect", "Burdenless Weight", 32f), (weightless.name, weightless.m_name, weightless.m_addMaxCarryWeight));
            // ModifySpeed multiplies by 1 plus m_speedModifier, so 1 becoming 1.17 pins that
            // modifier at 0.17.
            var speed = 1f;
            weightless.ModifySpeed(ref speed);
            Assert.Equal(1.17f, speed, 0.0001f);
        }

        [Fact]
        public void ItemNamesTranslateToTheirEnglishTexts()
        {
            StartPlugin();

            // Items come back in registration order: chest, legs, then helm.
            Assert.Equal(new[] { "Uncanny plate harness", "Uncanny plate leggings", "Uncanny plate helm" },
                ItemManager.Instance.Items.Select(item => LocalizationManager.Instance.TryTranslate(item.ItemDrop.m_itemData.m_shared.m_name)));
            Assert.StartsWith("A hollow suit", LocalizationManager.Instance.TryTranslate("$item_armor_pchaosbodydescriptiontwo"));
        }
    }
}
