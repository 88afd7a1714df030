// Stand-in for the game's own classes that the plugin uses: characters with health, stamina and
// eitr, hits, status effects, items, recipes and effect lists. No world, network or animation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StringExtensionMethods
{
    /// <summary>The same hash for the same text on every run and machine, unlike string.GetHashCode.</summary>
    public static int GetStableHashCode(this string text)
    {
        unchecked
        {
            int hash = 5381;
            foreach (char c in text)
                hash = hash * 33 ^ c;
            return hash;
        }
    }
}

public class HitData
{
    public float m_damage;
    public float m_pushForce;
    public float m_staggerMultiplier = 1f;
    public Character m_attacker;
}

public class Character : MonoBehaviour
{
    public float m_health = 100f, m_maxHealth = 100f;
    public float m_stamina, m_maxStamina = 100f;
    public float m_eitr, m_maxEitr;
    public bool m_blocking;
    /// <summary>The push force and stagger that the last hit carried.</summary>
    public float m_knockback, m_stagger;
    public Action<float, Character> m_onDamaged;
    private readonly SEMan m_seman = new();

    public float GetHealth() => m_health;
    public float GetMaxHealth() => m_maxHealth;
    public bool HaveEitr() => m_eitr > 0f;
    public float GetMaxEitr() => m_maxEitr;
    public float GetEitrPercentage() => m_maxEitr > 0f ? m_eitr / m_maxEitr : 0f;
    public void AddEitr(float amount) => m_eitr = Math.Min(m_maxEitr, m_eitr + amount);
    public void AddStamina(float amount) => m_stamina = Math.Min(m_maxStamina, m_stamina + amount);
    public SEMan GetSEMan() => m_seman;

    /// <summary>The game's receipt of a hit.</summary>
    public void RPC_Damage(long sender, HitData hit)
    {
        m_health -= hit.m_damage;
        m_knockback = hit.m_pushForce;
        m_stagger = hit.m_staggerMultiplier;
        m_onDamaged?.Invoke(hit.m_damage, hit.m_attacker);
    }
}

public class Humanoid : Character
{
    public VisEquipment m_visEquipment;
}

public class Player : Humanoid
{
    public EffectList m_jumpEffects = new();
    public EffectList m_dodgeEffects = new();
}

public class VisEquipment : MonoBehaviour
{
    /// <summary>Stable hashes of the worn prefabs' names; 0 for an empty slot.</summary>
    public int m_currentChestItemHash, m_currentLegItemHash;
}

public class SEMan
{
    public readonly List<StatusEffect> m_statusEffects = new();

    /// <summary>An effect with the same name hash as one already there takes its place.</summary>
    public void AddStatusEffect(StatusEffect statusEffect)
    {
        m_statusEffects.RemoveAll(each => each.NameHash() == statusEffect.NameHash());
        m_statusEffects.Add(statusEffect);
    }

    public bool HaveStatusEffect(int nameHash) => m_statusEffects.Any(each => each.NameHash() == nameHash);
}

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_tooltip = "";
    public string m_startMessage = "";
    public MessageHud.MessageType m_startMessageType;
    public int m_nameHash;
    public float m_ttl;
    public EffectList m_startEffects = new();

    public int NameHash() => m_nameHash != 0 ? m_nameHash : name.GetStableHashCode();
}

public class SE_Stats : StatusEffect
{
    public float m_healthRegenMultiplier = 1f;
    public float m_staminaRegenMultiplier = 1f;
    public float m_jumpStaminaUseModifier = 1f;
    public float m_runStaminaDrainModifier = 1f;
    public float m_addMaxCarryWeight;
    public float m_speedModifier;

    public void ModifySpeed(ref float speed) => speed *= 1f + m_speedModifier;
}

public class SE_Shield : StatusEffect
{
    public float m_absorbDamage;
    public float m_absorbDamagePerSkillLevel;
    public Skills.SkillType m_levelUpSkillOnBreak;
    public float m_levelUpSkillFactor;
}

public class Skills
{
    public enum SkillType { None, BloodMagic }
}

public class MessageHud
{
    public enum MessageType { TopLeft, Center }
}

public class EffectList
{
    public EffectData[] m_effectPrefabs = new EffectData[0];

    public class EffectData
    {
        public GameObject m_prefab;
    }
}

public class FootStep : MonoBehaviour
{
    public List<StepEffect> m_effects = new();

    public enum MotionType { Walk, Run, Land, Climbing }

    public class StepEffect
    {
        public MotionType m_motionType;
        public GameObject[] m_effectPrefabs = new GameObject[0];
    }
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new();

    public class ItemData
    {
        public SharedData m_shared = new();

        public class SharedData
        {
            public string m_name = "";
            public StatusEffect m_equipStatusEffect;
        }
    }
}

/// <summary>What it takes to craft an item; stations and materials are named by their prefabs.</summary>
public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount;
    public bool m_enabled;
    public string m_craftingStation, m_repairStation;
    public Requirement[] m_resources;

    public class Requirement
    {
        public string m_resItem;
        public int m_amount, m_amountPerLevel;
    }
}
