/*
 * Grants stamina to the Player on its root object whenever that Player takes damage, subscribing
 * in Start or on re-enable and unsubscribing on disable.
 */
using System;
using UnityEngine;

namespace ChaosArmor
{
    public class ButchersNails : MonoBehaviour
    {
        private Humanoid wearer;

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
            // Stays null when the root has no Player, so no handler is attached.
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
            // With max health 60 the cutoff is 30: a 40-point hit adds 40 stamina, a 10-point hit
            // adds 15, and a 3-point hit adds none.
            var maxHealth = wearer.GetMaxHealth();

            if (dmg > Math.Min(50f, maxHealth / 2f))
                wearer.AddStamina(40f);
            else if (dmg >= 5f)
                wearer.AddStamina(15f);
        }
    }
}
