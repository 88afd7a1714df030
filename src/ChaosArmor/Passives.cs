/*
 * Applies armor-based effects to players. A Harmony prefix on Character.RPC_Damage lowers the push
 * force and stagger of incoming hits, picking a tier from the chest item hash the player shows.
 * Three components hook the wearer's m_onDamaged in Start, hook it again on re-enable, and unhook
 * it in OnDisable. Two of them build SE_Shield status effects on damage, and the third adds eitr.
 * Clanka adds static sound prefabs to the player's footstep, jump and dodge effect lists, and
 * removes them again. Each component takes its wearer from the root of its own transform and does
 * nothing more if that root has no Player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using HarmonyLib;
using UnityEngine;

namespace ChaosArmor
{
    /*************  FEATURES  *************/
    #region Poise

    public static class PoiseBois
    {
        /// <summary>
        /// The prefix runs before the game handles the damage RPC, so the changes made to HitData
        /// here reach the target.
        /// </summary>
        [HarmonyPatch(typeof(Character), nameof(Character.RPC_Damage))]
        public static class ReduceDamageTaken
        {
            [UsedImplicitly]
            private static void Prefix(Character __instance, HitData hit)
            {
                // Only players are affected, and hits on other characters pass through unchanged.
                if (__instance is Player player)
                {
                    // T4, T5 and T5U share the strongest reduction. A push force of 100 becomes
                    // 15, and a stagger multiplier of 1 becomes 0.75.
                    if (player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T4Hash 
                        || player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T5Hash 
                        || player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T5UHash)
                    {
                        hit.m_pushForce *= 0.15f;
                        hit.m_staggerMultiplier *= 0.75f;
                    }
                    else if (player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T3Hash)
                    {
                        // With T3, push force 100 becomes 40 and stagger 1 becomes 0.85. T1 and T2
                        // only cut push force, to 65%, and leave stagger alone. Any other chest
                        // hash leaves the hit unchanged.
                        hit.m_pushForce *= 0.40f;
                        hit.m_staggerMultiplier *= 0.85f;
                    }
                    else if (player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T2Hash 
                        || player.m_visEquipment.m_currentChestItemHash == RalteVexChaosArmor.T1Hash)
                        hit.m_pushForce *= 0.65f;
                }
            }
        }
    }


    #endregion

    #region Reactive Shield

    /// <summary>
    /// Adds a shield that absorbs a fixed 25 damage when the wearer takes a large hit, or takes a
    /// small hit at low health while this shield is not active.
    /// </summary>
    public class EmergencyShield : MonoBehaviour
    {
        private Humanoid? wearer;
        private const string shieldName = "UndividedReactiveEmergencyShield";
        /// <summary>
        /// Set in Start from shieldName. It tags each shield this component creates and is used to
        /// check whether one is already active.
        /// </summary>
        private int shieldHash;

        /// <summary>
        /// Set by the first Start, so that OnEnable only calls Start again on a later re-enable.
        /// </summary>
        private bool started;

        // Unity sends OnEnable before Start and again on each re-enable; only a re-enable looks the wearer up again.
        public void OnEnable()
        {
            if (started)
                Start();
        }

        public void Start()
        {
            started = true;
            // If the root of the hierarchy is not a Player, wearer stays null and no handler is
            // hooked.
            wearer = transform.root?.gameObject?.GetComponent<Player>();
            if (wearer != null)
            {
                shieldHash = shieldName.GetStableHashCode();
                // Each re-enable subscribes again. The unsubscribe in OnDisable balances this, so
                // the handler is registered at most once at a time.
                wearer.m_onDamaged += OnDamaged;
            }
        }

        public void OnDisable()
        {
            if (wearer != null)
                wearer.m_onDamaged -= OnDamaged;
            // OnDamaged is reached only through the subscription, which is removed here before
            // wearer is cleared. So its non-null use of wearer holds.
            wearer = null;
        }

        public void OnDamaged(float dmg, Character attacker)
        {
            float maxHp = wearer!.GetMaxHealth();
            // Low health means at or below a quarter of max health, with the threshold never below
            // 25. At 80 max health the threshold is 25, and at 200 it is 50.
            float threshold = Math.Max(25f, maxHp / 4f);
            bool lowHealth = wearer.GetHealth() <= threshold;
            // A hit is small when it is below half of max health, capped at 50. At 60 max health
            // that means under 30, and at 300 it means under 50.
            float reactiveThreshold = Math.Min(50f, maxHp / 2f);
            bool wimpDmg = dmg < reactiveThreshold;
            SEMan? seman = wearer.GetSEMan();
            // A small hit only makes a shield at low health with no shield of this hash active. A
            // large hit always goes on to AddStatusEffect, even while a shield is up.
            if (wimpDmg && (!lowHealth || seman.HaveStatusEffect(shieldHash)))
                return;
            
            SE_Shield shield = ScriptableObject.CreateInstance<SE_Shield>();
            shield.name = shieldName;
            shield.m_nameHash = shieldHash;
            // A small hit at low health gives a 10-second shield. Every other case that reaches
            // this line is a large hit and gives 25 seconds.
            shield.m_ttl = wimpDmg && lowHealth ? 10f : 25f;
            shield.m_absorbDamage = 25f;
            // The shared shield visuals are attached to this new instance before it goes to the
            // status effect manager.
            RalteVexChaosArmor.AttachShieldFx(shield);
            seman.AddStatusEffect(shield);
        }
    }

    /// <summary>
    /// Works like EmergencyShield, but duration and absorption grow with current eitr and with the
    /// size of the hit. The shield is also set to level BloodMagic on break, at factor 0.5.
    /// </summary>
    public class EitrShield : MonoBehaviour
    {
        private Humanoid? wearer;
        private const string shieldName = "TzeentchReactiveShield";
        private int shieldHash;

        //Dependent on maxEitr of the player. Rewards having a high eitr pool.

        private bool started;

        // Unity sends OnEnable before Start and again on each re-enable; only a re-enable looks the wearer up again.
        public void OnEnable()
        {
            if (started)
                Start();
        }

        public void Start()
        {
            started = true;
            wearer = transform.root?.gameObject?.GetComponent<Player>();
            if (wearer != null)
            {
                shieldHash = shieldName.GetStableHashCode();
                wearer.m_onDamaged += OnDamaged;
            }
        }

        public void OnDisable()
        {
            if (wearer != null)
                wearer.m_onDamaged -= OnDamaged;
            wearer = null;
        }

        public void OnDamaged(float dmg, Character attacker)
        {
            bool haveEitr = wearer!.HaveEitr();
            float maxHp = wearer.GetMaxHealth();
            float threshold = Math.Max(25f, maxHp / 4f);
            // 50% of 200 max eitr gives 100.
            float currentEitr = haveEitr ? wearer.GetEitrPercentage() * wearer.GetMaxEitr() : 0f;
            bool lowHealth = wearer.GetHealth() <= threshold;
            // Unlike EmergencyShield, the small-hit cutoff is a flat 10 whatever the max health.
            bool wimpDmg = dmg < 10;
            
            SEMan? seman = wearer.GetSEMan();
            
            //If stones are too small - don't apply the effect
            if (wimpDmg && 
                (!lowHealth || seman.HaveStatusEffect(shieldHash)))
                return;

            SE_Shield shield = ScriptableObject.CreateInstance<SE_Shield>();
            shield.name = shieldName;
            shield.m_nameHash = shieldHash;
            // A 40-damage hit with 120 current eitr gives 20 + 0.35 * 120 = 62 seconds. A small
            // hit at low health gets a flat 5 seconds.
            shield.m_ttl = wimpDmg && lowHealth ? 5f : 20f + .35f * currentEitr;
            shield.m_levelUpSkillOnBreak = Skills.SkillType.BloodMagic;
            shield.m_levelUpSkillFactor = .5f;
            shield.m_absorbDamagePerSkillLevel = 1f;
            // Base absorption is 5 plus current eitr, or a flat 5 for a small hit at low health.
            shield.m_absorbDamage = wimpDmg && lowHealth ? 5f : 5f + currentEitr;
            
            RalteVexChaosArmor.AttachShieldFx(shield);
            
            // gigaAttack is half of max health capped at 75, and bigAttack is a third capped at
            // 25. At 150 max health, a 75 hit adds 120, a 30 hit adds 70, a 12 hit adds 30, and a
            // 9 hit adds nothing. With max health under 30, bigAttack falls below 10, so a hit
            // under 10 can still add 70.
            float gigaAttack = Math.Min(75f, maxHp / 2f);
            float bigAttack = Math.Min(25f, maxHp / 3f);
            switch (dmg)
            {
                case var _ when dmg >= gigaAttack:
                    shield.m_absorbDamage += 120f;
                    break;
                case var _ when dmg < gigaAttack && dmg >= bigAttack:
                    shield.m_absorbDamage += 70f;
                    break;
                case var _ when dmg < bigAttack && dmg >= 10:
                    shield.m_absorbDamage += 30f;
                    break;
            }

            // The caps apply after all bonuses: absorption is at most 900 and duration at most 100
            // seconds. For example, 400 eitr gives 20 + 140 = 160 seconds, which is cut to 100.
            shield.m_absorbDamage = Math.Min(shield.m_absorbDamage, 900f);
            shield.m_ttl = Math.Min(shield.m_ttl, 100f);
            
            seman.AddStatusEffect(shield);
        }
    }
    #endregion

    #region Eitr Dynamo

    /// <summary>
    /// Gives the wearer eitr on every damage event, more for bigger hits, but only when max eitr is
    /// above zero.
    /// </summary>
    public class EitrDynamo : MonoBehaviour
    {
        private Humanoid? wearer;

        private bool started;

        // Unity sends OnEnable before Start and again on each re-enable; only a re-enable looks the wearer up again.
        public void OnEnable()
        {
            if (started)
                Start();
        }

        public void Start()
        {
            started = true;
            wearer = transform.root?.gameObject?.GetComponent<Player>();
            if (wearer != null)
            {
               wearer.m_onDamaged += OnDamaged;
            }
        }

        public void OnDisable()
        {
            if (wearer != null)
                wearer.m_onDamaged -= OnDamaged;
            wearer = null;
        }

        public void OnDamaged(float dmg, Character attacker)
        {
            bool haveEitr = wearer!.HaveEitr();
            float maxEitr = wearer.GetMaxEitr();
            float maxHp = wearer.GetMaxHealth();
            //Gives free eitrs whenever you take damage.
            if (maxEitr > 0f)
            {
                // The branches are checked in order. Over min(50, maxHp/3) gives 70. Otherwise
                // over 30 gives 40. Otherwise under 20 while not blocking gives 3. Everything else
                // gives 25, including blocked hits under 20 and unblocked hits from 20 to 30. At
                // 90 max health the first cutoff is 30, so the 40 branch is never reached.
                if (dmg > Math.Min(50f, maxHp / 3f))
                    wearer.AddEitr(70f);
                else if (dmg > 30f)
                    wearer.AddEitr(40f);
                else if (dmg < 20f && !wearer.m_blocking)
                    wearer.AddEitr(3f);
                else
                    wearer.AddEitr(25f);
            }
        }
    }
    #endregion

    #region Crab People
    /// <summary>
    /// Adds clank sounds to the wearer's footstep, landing, jump and dodge effects. OnDisable
    /// removes them unless the wearer still shows a clanky chest or leg item.
    /// </summary>
    public class Clanka : MonoBehaviour
    {
        /// <summary>
        /// These fields are shared by all instances. Start and OnDisable do nothing while
        /// prefabStep is null, and past that check the other fields are used with ! as if they are
        /// set.
        /// </summary>
        public static GameObject? prefabStep;
        public static GameObject? prefabRun;
        public static GameObject? prefabJump;
        public static GameObject? prefabDodge;
        public static GameObject? prefabLand;
        public static GameObject? prefabBootStep;
        public static GameObject? prefabBootRun;
        public static EffectList.EffectData? jumpData;
        public static EffectList.EffectData? dodgeData;

        private Player? wearer;
        private bool started;

        // Unity sends OnEnable before Start and again on each re-enable; only a re-enable looks the wearer up again.
        public void OnEnable()
        {
            if (started)
                Start();
        }

        public void Start()
        {
            started = true;
            // The same config and prefab check also gates removal in OnDisable.
            if (!RalteVexChaosArmor.PlayClankSounds || prefabStep == null)
                return;
            
            wearer = transform.root?.gameObject?.GetComponent<Player>();
            if(wearer != null)
                MakePlayerClanky(wearer);
        }
        
        public void OnDisable()
        {
            if (!RalteVexChaosArmor.PlayClankSounds || prefabStep == null)
                return;
            
            // Another clanky piece still equipped keeps the sounds, because each prefab appears
            // once in the shared lists and removing it would silence that piece too. A missing vis
            // equipment is looked up as -1.
            if (wearer != null &&
                !RalteVexChaosArmor.clankyPrefabHashes.Contains(wearer.m_visEquipment?.m_currentChestItemHash ?? -1) &&
                !RalteVexChaosArmor.clankyPrefabHashes.Contains(wearer.m_visEquipment?.m_currentLegItemHash ?? -1))
                UnclankPlayer(wearer);
            
            wearer = null;
        }

        private static void MakePlayerClanky(Player player)
        {
            // If the player has no FootStep component or no jump or dodge effect list, the player
            // is left unchanged.
            FootStep footstep = player.GetComponent<FootStep>();
            if (footstep == null || player.m_jumpEffects == null || player.m_dodgeEffects == null)
                return;
            foreach (FootStep.StepEffect stepEffect in footstep.m_effects)
            {
                // Copying into a HashSet means a prefab already present is not added twice, so
                // repeated enables do not stack sounds. The rebuilt array may not keep its
                // original order.
                HashSet<GameObject> effects = new(stepEffect.m_effectPrefabs);
        
                bool changed = false;
                switch (stepEffect.m_motionType)
                {
                    case FootStep.MotionType.Land:
                        // The non-short-circuit | makes both Add calls run even when the first one
                        // returns true.
                        changed = effects.Add(prefabLand!) | effects.Add(prefabBootRun!);
                        break;
                    case FootStep.MotionType.Run:
                    case FootStep.MotionType.Climbing:
                        changed = effects.Add(prefabRun!) | effects.Add(prefabBootRun!);
                        break;
                    // Every motion type not named above gets the step sounds.
                    default:
                        changed = effects.Add(prefabStep!) | effects.Add(prefabBootStep!);
                        break;
                }

                // The array is replaced only when the set actually changed.
                if (changed) stepEffect.m_effectPrefabs = effects.ToArray();
            }

            // Jump and dodge each get a single EffectData, under the same add-once rule.
            HashSet<EffectList.EffectData> jumps = new(player.m_jumpEffects.m_effectPrefabs);
            bool changedJumps = jumps.Add(jumpData!);
            HashSet<EffectList.EffectData> dodge = new(player.m_dodgeEffects.m_effectPrefabs);
            bool changedDodge = dodge.Add(dodgeData!);

            if (changedJumps) player.m_jumpEffects.m_effectPrefabs = jumps.ToArray();
            if (changedDodge) player.m_dodgeEffects.m_effectPrefabs = dodge.ToArray();
        }

        /// <summary>
        /// Mirrors MakePlayerClanky. It removes the same prefabs for each motion type, uses | so
        /// both removals run, and writes back only the lists that lost an entry.
        /// </summary>
        private static void UnclankPlayer(Player player)
        {
            FootStep footstep = player.GetComponent<FootStep>();
            if (footstep == null || player.m_jumpEffects == null || player.m_dodgeEffects == null)
                return;
            foreach (FootStep.StepEffect stepEffect in footstep.m_effects)
            {
                HashSet<GameObject> effects = new(stepEffect.m_effectPrefabs);
        
                bool changed = false;
                switch (stepEffect.m_motionType)
                {
                    case FootStep.MotionType.Land:
                        changed = effects.Remove(prefabLand!) | effects.Remove(prefabBootRun!);
                        break;
                    case FootStep.MotionType.Run:
                    case FootStep.MotionType.Climbing:
                        changed = effects.Remove(prefabRun!) | effects.Remove(prefabBootRun!);
                        break;
                    default:
                        changed = effects.Remove(prefabStep!) | effects.Remove(prefabBootStep!);
                        break;
                }

                if (changed) stepEffect.m_effectPrefabs = effects.ToArray();
            }

            HashSet<EffectList.EffectData> jumps = new(player.m_jumpEffects.m_effectPrefabs);
            bool changedJumps = jumps.Remove(jumpData!);
            HashSet<EffectList.EffectData> dodge = new(player.m_dodgeEffects.m_effectPrefabs);
            bool changedDodge = dodge.Remove(dodgeData!);

            if (changedJumps) player.m_jumpEffects.m_effectPrefabs = jumps.ToArray();
            if (changedDodge) player.m_dodgeEffects.m_effectPrefabs = dodge.ToArray();
        }
    }
    #endregion
}
