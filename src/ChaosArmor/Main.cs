/*
 * Registers a BepInEx plugin that, on load, binds admin-only recipe costs, loads an embedded asset
 * bundle, applies Harmony patches and adds a Valheim chest, leggings and helm crafted at the
 * forge, each granting its own stat status effect. Awake fixes the order of calls: config entries
 * must exist before the Add methods read their values into recipes, the bundle must be loaded
 * before any asset is pulled from it, and the three SE_ properties must be filled before the items
 * are built, since each item takes its effect from them. Static state shared with other types
 * holds stable prefab hashes, a sound toggle, the sound prefabs handed to Clanka, and a shield
 * effect prefab that AttachShieldFx copies into shields.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;

namespace ChaosArmor
{
    /// <summary>
    /// BepInEx loads the plugin only when both hard dependencies are present; Jotunn's
    /// NetworkCompatibility check applies only when the mod is installed on both sides, and then
    /// the major version must match.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid, BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("GoldenJude_BlacksmithTools", BepInDependency.DependencyFlags.HardDependency)]
    [NetworkCompatibility(CompatibilityLevel.OnlySyncWhenInstalled, VersionStrictness.Major)]
    public class RalteVexChaosArmor : BaseUnityPlugin
    {
        /// <summary>
        /// The GUID identifies the plugin to BepInEx, names its config file and is reused as the
        /// Harmony instance id in Awake, so changing it moves the config and the patch owner
        /// together.
        /// </summary>
        private const string PluginGUID = "RalteVex4902761.ChaosArmor";
        private const string PluginName = "ChaosArmor";
        /// <summary>
        /// Under VersionStrictness.Major only the first number of this string has to match between
        /// peers.
        /// </summary>
        private const string PluginVersion = "2.2.4";

        /// <summary>
        /// Chest tiers for PoiseBois, as VisEquipment's chest hash. This version ships one chest,
        /// the Flametal top tier; the tiers it does not ship are -1, the value for "no item".
        /// </summary>
        public static readonly int T1Hash = -1, T2Hash = -1, T3Hash = -1, T4Hash = -1, T5UHash = -1;
        /// <summary>
        /// GetStableHashCode is Valheim's deterministic string hash, so the value is the same
        /// across sessions and clients, unlike string.GetHashCode; the string must equal the prefab
        /// name loaded in AddChest exactly.
        /// </summary>
        public static readonly int T5Hash = "ChaosPlateArmorBody".GetStableHashCode();
        /// <summary>
        /// Holds the hashes of the chest and leggings prefabs only; the helm is not in the set. A
        /// HashSet gives constant-time membership tests when checking whether a prefab hash belongs
        /// to this armor.
        /// </summary>
        public static readonly HashSet<int> clankyPrefabHashes = new() { T5Hash, "ChaosPlateLegs".GetStableHashCode() };
        /// <summary>
        /// Static and mutable, so one switch is shared by every caller; it starts enabled.
        /// </summary>
        public static bool PlayClankSounds = true;
        /// <summary>
        /// Stays null until AddPassiveAssets loads it from the bundle; AttachShieldFx uses whatever
        /// it holds at call time.
        /// </summary>
        private static GameObject? shieldFx;

        /// <summary>
        /// Loaded from an embedded resource in Awake and kept; AddPassiveAssets and every Add
        /// method read prefabs from it by exact asset name.
        /// </summary>
        public AssetBundle assetBundle;
        /// <summary>
        /// Each effect property is set once by its StatusEffect method and read by the matching Add
        /// method, which would throw a NullReferenceException if Awake ran them the other way
        /// round.
        /// </summary>
        public CustomStatusEffect SE_Head { get; private set; }
        public CustomStatusEffect SE_Legs { get; private set; }
        public CustomStatusEffect SE_Chest { get; private set; }

        /// <summary>
        /// Each Craft/Upgrade pair below feeds one RequirementConfig: Craft becomes the base Amount
        /// and Upgrade the AmountPerLevel. Values are read once when the items are built, so later
        /// edits don't reach the recipes registered here.
        /// </summary>
        public ConfigEntry<int> ChestFlametalCraftAmount;
        public ConfigEntry<int> ChestFlametalUpgradeAmount;

        public ConfigEntry<int> ChestTrophyFenringCraftAmount;
        public ConfigEntry<int> ChestTrophyFenringUpgradeAmount;

        public ConfigEntry<int> ChestTrophySGolemCraftAmount;
        public ConfigEntry<int> ChestTrophySGolemUpgradeAmount;

        public ConfigEntry<int> ChestLeatherScrapsCraftAmount;
        public ConfigEntry<int> ChestLeatherScrapsUpgradeAmount;

        public ConfigEntry<int> LegsFlametalCraftAmount;
        public ConfigEntry<int> LegsFlametalUpgradeAmount;

        public ConfigEntry<int> LegsLeatherScrapsCraftAmount;
        public ConfigEntry<int> LegsLeatherScrapsUpgradeAmount;

        public ConfigEntry<int> LegsYmirRemainsCraftAmount;
        public ConfigEntry<int> LegsYmirRemainsUpgradeAmount;

        public ConfigEntry<int> HelmFlametalCraftAmount;
        public ConfigEntry<int> HelmFlametalUpgradeAmount;

        public ConfigEntry<int> HelmTrophySerpentCraftAmount;
        public ConfigEntry<int> HelmTrophySerpentUpgradeAmount;

        public ConfigEntry<int> HelmTrophyDraugrEliteCraftAmount;
        public ConfigEntry<int> HelmTrophyDraugrEliteUpgradeAmount;

        public ConfigEntry<int> HelmTrophyWraithCraftAmount;
        public ConfigEntry<int> HelmTrophyWraithUpgradeAmount;

        private void Awake()
        {
            // Must run first: AddChest, AddLegs and AddHelmet read these entries' Value when
            // building recipes.
            SetupConfig();
            // Loads the bundle named chaosarmor from this assembly's embedded resources; every
            // later asset lookup depends on it.
            assetBundle = AssetUtils.LoadAssetBundleFromResources("chaosarmor", typeof(RalteVexChaosArmor).Assembly);
            AddPassiveAssets();
            // Applies every Harmony patch class found in this assembly under the plugin GUID.
            new Harmony(PluginGUID).PatchAll(typeof(RalteVexChaosArmor).Assembly);
            // The three status effects are created before the items because each Add method stores
            // the matching SE_ property's StatusEffect on its item.
            StatusEffectChest();
            StatusEffectHelmet();
            StatusEffectLegs();
            AddChest();
            AddLegs();
            AddHelmet();
            AddSpookyLore();

            BoneReorder.ApplyOnEquipmentChanged();
        }
        /// <summary>
        /// Fills Clanka's static sound fields and the shield effect from the bundle; Unity's
        /// LoadAsset returns null for a missing name, so a typo leaves a field null instead of
        /// throwing.
        /// </summary>
        private void AddPassiveAssets()
        {
            Clanka.prefabStep = assetBundle.LoadAsset<GameObject>("sfx_chaos_step");
            Clanka.prefabRun = assetBundle.LoadAsset<GameObject>("sfx_chaos_run");
            Clanka.prefabJump = assetBundle.LoadAsset<GameObject>("sfx_chaos_jump");
            Clanka.prefabDodge = assetBundle.LoadAsset<GameObject>("sfx_chaos_dodge");
            Clanka.prefabLand = assetBundle.LoadAsset<GameObject>("sfx_chaos_land");
            Clanka.prefabBootStep = assetBundle.LoadAsset<GameObject>("sfx_chaos_bootstep");
            Clanka.prefabBootRun = assetBundle.LoadAsset<GameObject>("sfx_chaos_bootrun");
            // Only the jump and dodge prefabs are wrapped in EffectData here, ready to be placed
            // in an EffectList; the step, run, land and boot prefabs are stored bare.
            Clanka.jumpData = new EffectList.EffectData { m_prefab = Clanka.prefabJump };
            Clanka.dodgeData = new EffectList.EffectData { m_prefab = Clanka.prefabDodge };
            shieldFx = assetBundle.LoadAsset<GameObject>("vfx_chaos_shield");
        }
        /// <summary>
        /// Replaces the shield's start effect list with a single entry, dropping any effects it
        /// already had; called before AddPassiveAssets, that entry's prefab is null.
        /// </summary>
        public static void AttachShieldFx(SE_Shield shield)
        {
            shield.m_startEffects.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = shieldFx } };
        }
        private void SetupConfig()
        {
            // With SaveOnConfigSet on, each assignment to any entry's Value writes the config file
            // immediately.
            Config.SaveOnConfigSet = true;
            // Craft amounts accept 0 to 999 and upgrade amounts 0 to 99; BepInEx clamps
            // out-of-range values to those bounds. IsAdminOnly marks the entry for Jotunn, which
            // syncs it from the server and lets only admins change it.
            ChestFlametalCraftAmount = Config.Bind("Chest Recipe", "Flametal Craft", 20, new ConfigDescription("Flametal Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            // A per-level cost of 0 means upgrading the chest needs no Flametal.
            ChestFlametalUpgradeAmount = Config.Bind("Chest Recipe", "Flametal Upgrade", 0, new ConfigDescription("Flametal Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));
            ChestTrophyFenringCraftAmount = Config.Bind("Chest Recipe", "Fenring Trophy Craft", 1, new ConfigDescription("Fenring Trophy Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));
            ChestTrophyFenringUpgradeAmount = Config.Bind("Chest Recipe", "Fenring Trophy Upgrade", 0, new ConfigDescription("Fenring Trophy Upgrade Cost",
            new AcceptableValueRange<int>(0, 99),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            ChestTrophySGolemCraftAmount = Config.Bind("Chest Recipe", "Stone Golem Trophy Craft", 1, new ConfigDescription("Stone Golem Trophy Crafting Cost",
        new AcceptableValueRange<int>(0, 999),
               new ConfigurationManagerAttributes
               {
                   IsAdminOnly = true
               }));
            // Unlike the chest's other defaults, the Stone Golem trophy costs 1 per upgrade level
            // by default.
            ChestTrophySGolemUpgradeAmount = Config.Bind("Chest Recipe", "Stone Golem Trophy Upgrade", 1, new ConfigDescription("Stone Golem Trophy Upgrade Cost",
            new AcceptableValueRange<int>(0, 99),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            ChestLeatherScrapsCraftAmount = Config.Bind("Chest Recipe", "Leather Scraps Craft", 9, new ConfigDescription("Leather Scraps Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));
            ChestLeatherScrapsUpgradeAmount = Config.Bind("Chest Recipe", "Leather Scraps Upgrade", 0, new ConfigDescription("Leather Scraps Upgrade Cost",
            new AcceptableValueRange<int>(0, 99),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            // The key "Flametal Craft" also appears under the chest and helm sections; BepInEx
            // identifies an entry by section plus key, so the three stay separate.
            LegsFlametalCraftAmount = Config.Bind("Leggings Recipe", "Flametal Craft", 10, new ConfigDescription("Flametal Crafting Cost",
        new AcceptableValueRange<int>(0, 999),
               new ConfigurationManagerAttributes
               {
                   IsAdminOnly = true
               }));

            LegsFlametalUpgradeAmount = Config.Bind("Leggings Recipe", "Flametal Upgrade", 0, new ConfigDescription("Flametal Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));

            LegsLeatherScrapsCraftAmount = Config.Bind("Leggings Recipe", "Leather Scraps Craft", 4, new ConfigDescription("Leather Scraps Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));
            LegsLeatherScrapsUpgradeAmount = Config.Bind("Leggings Recipe", "Leather Scraps Upgrade", 0, new ConfigDescription("Leather Scraps Upgrade Cost",
            new AcceptableValueRange<int>(0, 99),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            // The key says Ymir Remains while the description says Ymir Flesh; only section and
            // key identify the entry in the file.
            LegsYmirRemainsCraftAmount = Config.Bind("Leggings Recipe", "Ymir Remains Craft", 5, new ConfigDescription("Ymir Flesh Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));
            // Defaults to 2 per level, so reaching quality 2 costs 2 Ymir remains and quality 4
            // costs 6.
            LegsYmirRemainsUpgradeAmount = Config.Bind("Leggings Recipe", "Ymir Remains Upgrade", 2, new ConfigDescription("Ymir Flesh Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));

            HelmFlametalCraftAmount = Config.Bind("Helm Recipe", "Flametal Craft", 8, new ConfigDescription("Flametal Crafting Cost",
        new AcceptableValueRange<int>(0, 999),
               new ConfigurationManagerAttributes
               {
                   IsAdminOnly = true
               }));

            HelmFlametalUpgradeAmount = Config.Bind("Helm Recipe", "Flametal Upgrade", 0, new ConfigDescription("Flametal Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));
            HelmTrophySerpentCraftAmount = Config.Bind("Helm Recipe", "Serpent Trophy Craft", 1, new ConfigDescription("Serpent Trophy Crafting Cost",
            new AcceptableValueRange<int>(0, 999),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));
            HelmTrophySerpentUpgradeAmount = Config.Bind("Helm Recipe", "Serpent Trophy Upgrade", 0, new ConfigDescription("Serpent Trophy Upgrade Cost",
            new AcceptableValueRange<int>(0, 99),
                   new ConfigurationManagerAttributes
                   {
                       IsAdminOnly = true
                   }));

            HelmTrophyDraugrEliteCraftAmount = Config.Bind("Helm Recipe", "Draugr Elite Trophy Craft", 2, new ConfigDescription("Draugr Elite Trophy Crafting Cost",
        new AcceptableValueRange<int>(0, 999),
               new ConfigurationManagerAttributes
               {
                   IsAdminOnly = true
               }));
            // Draugr Elite and Wraith trophies both default to 1 per upgrade level, so each helm
            // upgrade costs trophies.
            HelmTrophyDraugrEliteUpgradeAmount = Config.Bind("Helm Recipe", "Draugr Elite Trophy Upgrade", 1, new ConfigDescription("Draugr Elite Trophy Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));

            HelmTrophyWraithCraftAmount = Config.Bind("Helm Recipe", "Trophy Wraith Craft", 1, new ConfigDescription("Trophy Wraith Crafting Cost",
        new AcceptableValueRange<int>(0, 999),
               new ConfigurationManagerAttributes
               {
                   IsAdminOnly = true
               }));
            HelmTrophyWraithUpgradeAmount = Config.Bind("Helm Recipe", "Trophy Wraith Upgrade", 1, new ConfigDescription("Trophy Wraith Upgrade Cost",
           new AcceptableValueRange<int>(0, 99),
                  new ConfigurationManagerAttributes
                  {
                      IsAdminOnly = true
                  }));
        }
        /// <summary>
        /// Builds the chest from the bundle prefab with Jotunn's reference fixing enabled, so mock
        /// references inside the prefab are resolved to the game's own objects.
        /// </summary>
        private void AddChest()
        {
            var torso = assetBundle.LoadAsset<GameObject>("ChaosPlateArmorBody");

            // Amount = 1 yields one chest per craft. With defaults the first craft needs 20
            // Flametal, 1 Fenring trophy, 1 Stone Golem trophy and 9 leather scraps. Valheim
            // charges AmountPerLevel × (quality − 1) for an upgrade, so the Stone Golem default of
            // 1 means 2 trophies to reach quality 3.
            var chest = new CustomItem(torso, true, new ItemConfig
            {
                Amount = 1,
                Name = "$item_armor_pchaosbodytwo",
                Enabled = true,
                CraftingStation = "forge",
                RepairStation = "forge",
                Requirements = new[]
                {
                    new RequirementConfig
                    {
                        // Item values are game prefab names that Jotunn resolves when building the
                        // recipe, so they must match exactly.
                        Item = "Flametal",
                        Amount = ChestFlametalCraftAmount.Value,
                        AmountPerLevel = ChestFlametalUpgradeAmount.Value
                    },
                     new RequirementConfig
                     {
                         Item = "TrophyFenring",
                         Amount = ChestTrophyFenringCraftAmount.Value,
                         AmountPerLevel = ChestTrophyFenringUpgradeAmount.Value
                     },
                      new RequirementConfig
                      {
                          Item = "TrophySGolem",
                          Amount = ChestTrophySGolemCraftAmount.Value,
                          AmountPerLevel = ChestTrophySGolemUpgradeAmount.Value
                      },
                      new RequirementConfig
                        {
                            Item = "LeatherScraps",
                            Amount = ChestLeatherScrapsCraftAmount.Value,
                            AmountPerLevel = ChestLeatherScrapsUpgradeAmount.Value

                        }
                }
            });
           
            // Setting m_equipStatusEffect makes the game apply SE_Chest while the chest is
            // equipped; the effect object is shared by every chest instance.
            chest.ItemDrop.m_itemData.m_shared.m_equipStatusEffect = SE_Chest.StatusEffect;
            // Registers the item with Jotunn, which adds the prefab and its recipe to the game's
            // databases.
            ItemManager.Instance.AddItem(chest);
        }
        private void AddLegs()
        {
            // This asset name matches the string hashed into clankyPrefabHashes; renaming one
            // without the other breaks that match.
            var leg = assetBundle.LoadAsset<GameObject>("ChaosPlateLegs");

            // With defaults the first craft needs 10 Flametal, 4 leather scraps and 5 Ymir
            // remains; only the Ymir remains have a per-level upgrade cost.
            var legs = new CustomItem(leg, true, new ItemConfig
            {
                Amount = 1,
                Name = "$item_legs_pchaoslegs",
                Enabled = true,
                CraftingStation = "forge",
                RepairStation = "forge",
                Requirements = new[]
                {
                    new RequirementConfig
                    {
                        Item = "Flametal",
                        Amount = LegsFlametalCraftAmount.Value,
                        AmountPerLevel = LegsFlametalUpgradeAmount.Value
                    },
                     new RequirementConfig
                     {
                         Item = "LeatherScraps",
                         Amount = LegsLeatherScrapsCraftAmount.Value,
                         AmountPerLevel = LegsLeatherScrapsUpgradeAmount.Value
                     },
                      new RequirementConfig
                      {
                          Item = "YmirRemains",
                          Amount = LegsYmirRemainsCraftAmount.Value,
                          AmountPerLevel = LegsYmirRemainsUpgradeAmount.Value
                      }
                }
            });
            // Same wiring as the chest: the leggings carry SE_Legs while equipped.
            legs.ItemDrop.m_itemData.m_shared.m_equipStatusEffect = SE_Legs.StatusEffect;
            ItemManager.Instance.AddItem(legs);
        }
        private void AddHelmet()
        {
            // The helm's prefab name is not hashed into clankyPrefabHashes.
            var helm = assetBundle.LoadAsset<GameObject>("ChaosPlateHelm");

            // With defaults the first craft needs 8 Flametal, 1 Serpent trophy, 2 Draugr Elite
            // trophies and 1 Wraith trophy; upgrading to quality 3 costs 2 Draugr Elite and 2
            // Wraith trophies, and no Flametal or Serpent trophy.
            var helmet = new CustomItem(helm, true, new ItemConfig
            {
                Amount = 1,
                Name = "$item_helmet_pchaosplate",
                Enabled = true,
                CraftingStation = "forge",
                RepairStation = "forge",
                Requirements = new[]
                {
                    new RequirementConfig
                    {
                        Item = "Flametal",
                        Amount = HelmFlametalCraftAmount.Value,
                        AmountPerLevel = HelmFlametalUpgradeAmount.Value
                    },
                     new RequirementConfig
                     {
                         Item = "TrophySerpent",
                         Amount = HelmTrophySerpentCraftAmount.Value,
                         AmountPerLevel = HelmTrophySerpentUpgradeAmount.Value
                     },
                      new RequirementConfig
                      {
                          Item = "TrophyDraugrElite",
                          Amount = HelmTrophyDraugrEliteCraftAmount.Value,
                          AmountPerLevel = HelmTrophyDraugrEliteUpgradeAmount.Value
                      },
                      new RequirementConfig
                        {
                            Item = "TrophyWraith",
                            Amount = HelmTrophyWraithCraftAmount.Value,
                            AmountPerLevel = HelmTrophyWraithUpgradeAmount.Value

                        }
                }
            });
            // Same wiring as the chest: the helm carries SE_Head while equipped.
            helmet.ItemDrop.m_itemData.m_shared.m_equipStatusEffect = SE_Head.StatusEffect;
            ItemManager.Instance.AddItem(helmet);
        }
        /// <summary>
        /// The name tokens match the Name values set in the Add methods. Tokens go into Jotunn's
        /// default English table, and the true argument makes each value replace any existing
        /// translation for the same token.
        /// </summary>
        private void AddSpookyLore()
        {
            LocalizationManager.Instance.AddToken("$item_armor_pchaosbodytwo", "Uncanny plate harness", true);
            string torsodesc = "A hollow suit of fully enclosing armor. The thick plate is pitted and scarred, but remains incredibly sturdy. The eight-spoked star clasped over the breastplate evokes a hazy, blood-addled nostalgia.";
            LocalizationManager.Instance.AddToken("$item_armor_pchaosbodydescriptiontwo", torsodesc, true);

            LocalizationManager.Instance.AddToken("$item_helmet_pchaosplate", "Uncanny plate helm", true);
            string helmdesc = "A vicious-looking casque. The alloy plate that encloses it seems corroded and stained, even though the structure yet holds steady. An uncanny air of familiarity echoes within its confines.";
            LocalizationManager.Instance.AddToken("$item_helmet_pchaosplatedescription", helmdesc, true);

            LocalizationManager.Instance.AddToken("$item_legs_pchaoslegs", "Uncanny plate leggings", true);
            string legsdesc = "Thick leather leggings reinforced with metal. The armor plates are heavy, anchoring the boots to the earth with stains and scars that cannot be erased. And yet, they do little to burden the wearer.";
            LocalizationManager.Instance.AddToken("$item_legs_pchaoslegsdescription", legsdesc, true);
        }
        /// <summary>
        /// Creates the effect at runtime: name is the internal identifier, m_name the title shown
        /// to the player, and the start message is shown centered when the effect begins.
        /// </summary>
        private void StatusEffectChest()
        {
            SE_Stats haze = ScriptableObject.CreateInstance<SE_Stats>();
            haze.name = "HazeEffect";
            haze.m_name = "Hazy Nostalgia";
            haze.m_tooltip = "0.5 Stamina Regen, -0.5 Jump and Run Stamina Use";
            haze.m_startMessage = "The eight-spoked star clasped over the breastplate evokes a hazy, blood-addled nostalgia";
            haze.m_startMessageType = MessageHud.MessageType.Center;

            // The regen multiplier scales stamina regeneration, so 1.05 turns a regen of 20 into
            // 21.
            haze.m_staminaRegenMultiplier = 1.05f;
            haze.m_jumpStaminaUseModifier = 0.95f;
            haze.m_runStaminaDrainModifier = 0.95f;
            // fixReference true asks Jotunn to resolve references on the effect before it is
            // registered.
            SE_Chest = new CustomStatusEffect(haze, fixReference: true);
            // Registering adds the effect to the game's status effect list under its name, which
            // must not clash with another effect's name.
            ItemManager.Instance.AddStatusEffect(SE_Chest);
        }
        private void StatusEffectHelmet()
        {
            SE_Stats echo = ScriptableObject.CreateInstance<SE_Stats>();
            echo.name = "EchoEffect";
            echo.m_name = "Uncanny Familiarity";
            echo.m_tooltip = "+10% Health Regen";
            echo.m_startMessage = "An uncanny air of familiarity echoes within the helm's confines";
            echo.m_startMessageType = MessageHud.MessageType.Center;

            // A multiplier of 1.1 raises health regeneration by a tenth, so a regen of 5 becomes
            // 5.5.
            echo.m_healthRegenMultiplier = 1.1f;
            SE_Head = new CustomStatusEffect(echo, fixReference: true);
            ItemManager.Instance.AddStatusEffect(SE_Head);
        }
        private void StatusEffectLegs()
        {
            SE_Stats weightless = ScriptableObject.CreateInstance<SE_Stats>();
            weightless.name = "WeightlessEffect";
            weightless.m_name = "Burdenless Weight";
            weightless.m_tooltip = "Negates weight and speed penalties of Uncanny plate armor set";
            weightless.m_startMessage = "The weight of scarred armor plate eases off your shoulders";
            weightless.m_startMessageType = MessageHud.MessageType.Center;

            // 17% faster movement while the leggings are worn.
            weightless.m_speedModifier = 0.17f;
            // Adds a flat 32 to maximum carry weight while the leggings are worn, so 300 becomes
            // 332.
            weightless.m_addMaxCarryWeight = 32;
            SE_Legs = new CustomStatusEffect(weightless, fixReference: true);
            ItemManager.Instance.AddStatusEffect(SE_Legs);
        }
    }
}
