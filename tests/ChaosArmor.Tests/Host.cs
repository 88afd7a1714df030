using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using ChaosArmor;
using HarmonyLib;
using Jotunn.Managers;
using UnityEngine;
using Xunit;

// The plugin and the host stand-ins keep static state, as the game does: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChaosArmor.Tests
{
    /// <summary>Does the host's part: BepInEx starting the plugin, and the game's player and hits.</summary>
    static class Host
    {
        public static readonly string Guid = typeof(RalteVexChaosArmor).GetCustomAttribute<BepInPlugin>()!.GUID;

        /// <summary>Starts the plugin as BepInEx does once a game: on fresh registries, patches and config folder.</summary>
        public static RalteVexChaosArmor StartPlugin(string? configText = null)
        {
            Paths.ConfigPath = Directory.CreateTempSubdirectory().FullName;
            if (configText != null)
                File.WriteAllText(Path.Combine(Paths.ConfigPath, Guid + ".cfg"), configText);
            ItemManager.Instance.Items.Clear();
            ItemManager.Instance.StatusEffects.Clear();
            LocalizationManager.Instance.Translations.Clear();
            new Harmony(Guid).UnpatchAll(Guid);
            return new GameObject("BepInEx_Manager").AddComponent<RalteVexChaosArmor>();
        }

        public static Player NewPlayer()
        {
            var gameObject = new GameObject("Player");
            var player = gameObject.AddComponent<Player>();
            player.m_visEquipment = gameObject.AddComponent<VisEquipment>();
            player.m_health = player.m_maxHealth = 200f;
            return player;
        }

        /// <summary>The game's part of equipping: a copy of the piece's prefab under the player.</summary>
        public static GameObject Wear<T>(Player player) where T : Component
        {
            var piece = new GameObject("piece");
            piece.transform.SetParent(player.transform);
            piece.AddComponent<T>();
            return piece;
        }

        public static void Hit(Character character, float damage, float pushForce = 0f) =>
            character.RPC_Damage(0L, new HitData { m_damage = damage, m_pushForce = pushForce });

        public static SE_Shield? Shield(Player player) => player.GetSEMan().m_statusEffects.OfType<SE_Shield>().SingleOrDefault();
    }
}
