// Stand-in for Jotunn: item, status effect and text registration, the embedded bundle loader and
// the attributes the plugin carries. Registered things stay in lists for the game side to read;
// no server sync, mock references or bone binding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;

namespace Jotunn
{
    public class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }
}

namespace Jotunn.Configs
{
    public class ItemConfig
    {
        public string Name;
        public int Amount;
        public bool Enabled;
        public string CraftingStation, RepairStation;
        public RequirementConfig[] Requirements;
    }

    public class RequirementConfig
    {
        public string Item;
        public int Amount, AmountPerLevel;
    }

    public class ConfigurationManagerAttributes
    {
        /// <summary>Only an admin may change the entry; the server's value is synced to clients.</summary>
        public bool IsAdminOnly;
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public ItemDrop ItemDrop { get; }
        public Recipe Recipe { get; }

        /// <summary>Applies the config to the prefab's ItemDrop and builds the item's recipe.</summary>
        public CustomItem(GameObject itemPrefab, bool fixReference, ItemConfig itemConfig)
        {
            ItemDrop = itemPrefab.GetComponent<ItemDrop>();
            ItemDrop.m_itemData.m_shared.m_name = itemConfig.Name;
            Recipe = ScriptableObject.CreateInstance<Recipe>();
            Recipe.m_item = ItemDrop;
            Recipe.m_amount = itemConfig.Amount;
            Recipe.m_enabled = itemConfig.Enabled;
            Recipe.m_craftingStation = itemConfig.CraftingStation;
            Recipe.m_repairStation = itemConfig.RepairStation;
            Recipe.m_resources = itemConfig.Requirements.Select(requirement => new Recipe.Requirement
            {
                m_resItem = requirement.Item,
                m_amount = requirement.Amount,
                m_amountPerLevel = requirement.AmountPerLevel
            }).ToArray();
        }
    }

    public class CustomStatusEffect
    {
        public StatusEffect StatusEffect { get; }

        public CustomStatusEffect(StatusEffect statusEffect, bool fixReference) => StatusEffect = statusEffect;
    }
}

namespace Jotunn.Managers
{
    public class ItemManager
    {
        public static ItemManager Instance { get; } = new();
        public readonly List<CustomItem> Items = new();
        public readonly List<CustomStatusEffect> StatusEffects = new();

        public void AddItem(CustomItem customItem) => Items.Add(customItem);

        public void AddStatusEffect(CustomStatusEffect customStatusEffect) => StatusEffects.Add(customStatusEffect);
    }

    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new();
        /// <summary>Texts by language, then by token.</summary>
        public readonly Dictionary<string, Dictionary<string, string>> Translations = new();

        /// <summary>Registers an English text; an existing one is replaced only when forceReplace is set.</summary>
        public void AddToken(string token, string value, bool forceReplace = false)
        {
            if (!Translations.TryGetValue("English", out var english))
                Translations["English"] = english = new Dictionary<string, string>();
            if (forceReplace || !english.ContainsKey(token))
                english[token] = value;
        }

        public string TryTranslate(string word) =>
            Translations.TryGetValue("English", out var english) && english.TryGetValue(word, out var text) ? text : word;
    }
}

namespace Jotunn.Utils
{
    public enum CompatibilityLevel { NotEnforced, OnlySyncWhenInstalled }

    public enum VersionStrictness { None, Major }

    /// <summary>Which peers must have the plugin; checked by Jotunn when players join a server.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkCompatibility : Attribute
    {
        public NetworkCompatibility(CompatibilityLevel enforceMod, VersionStrictness enforceVersion) { }
    }

    public static class AssetUtils
    {
        /// <summary>The manifest resource of the assembly whose name ends with bundleName, or null.</summary>
        public static AssetBundle LoadAssetBundleFromResources(string bundleName, Assembly resourceAssembly)
        {
            var resource = resourceAssembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith(bundleName));
            if (resource == null)
                return null;
            using var stream = resourceAssembly.GetManifestResourceStream(resource);
            return AssetBundle.LoadFromStream(stream);
        }
    }

    public static class BoneReorder
    {
        /// <summary>Re-binds worn meshes to the player's bones; there are no meshes here, so it does nothing.</summary>
        public static void ApplyOnEquipmentChanged() { }
    }
}
