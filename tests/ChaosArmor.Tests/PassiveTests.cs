using System.Linq;
using Xunit;
using static ChaosArmor.Tests.Host;

namespace ChaosArmor.Tests
{
    public class PassiveTests
    {
        [Fact]
        public void PoiseCutsPushAndStaggerOnlyForAPlayerInTheChaosChest()
        {
            StartPlugin();
            var player = NewPlayer();
            var other = new UnityEngine.GameObject("Boar").AddComponent<Character>();

            Hit(player, 1f, 100f);
            Assert.Equal((100f, 1f), (player.m_knockback, player.m_stagger));
            // With nothing worn, or only a legs prefab's hash in the chest slot, the push stays
            // 100; the chaos chest cuts 100 to 15 and stagger 1 to 0.75, and the boar shows the
            // cut is for players only.
            player.m_visEquipment.m_currentChestItemHash = "ChaosPlateLegs".GetStableHashCode();
            Hit(player, 1f, 100f);
            Assert.Equal(100f, player.m_knockback);
            player.m_visEquipment.m_currentChestItemHash = "ChaosPlateArmorBody".GetStableHashCode();
            Hit(player, 1f, 100f);
            Assert.Equal(15f, player.m_knockback, 3);
            Assert.Equal(0.75f, player.m_stagger, 3);
            Hit(other, 1f, 100f);
            Assert.Equal((100f, 1f), (other.m_knockback, other.m_stagger));
        }

        [Fact]
        public void EmergencyShieldRisesOnAHardHitOrAtLowHealthButNotForSmallHits()
        {
            StartPlugin();
            var player = NewPlayer();
            Wear<EmergencyShield>(player);

            // At 200 health a 10 hit raises no shield, while a 60 hit gives one with ttl 25,
            // absorb 25 and the vfx_chaos_shield start effect.
            Hit(player, 10f);
            Assert.Null(Shield(player));
            Hit(player, 60f);
            var shield = Shield(player)!;
            Assert.Equal((25f, 25f), (shield.m_ttl, shield.m_absorbDamage));
            Assert.Equal("vfx_chaos_shield", shield.m_startEffects.m_effectPrefabs.Single().m_prefab.name);

            player.GetSEMan().m_statusEffects.Clear();
            // Health 60 less the 20 hit leaves 40 of 200; this low-health case gives a shorter ttl
            // of 10 with the same absorb of 25.
            player.m_health = 60f;
            Hit(player, 20f);
            shield = Shield(player)!;
            Assert.Equal((10f, 25f), (shield.m_ttl, shield.m_absorbDamage));
            Hit(player, 5f);
            // A 5 hit leaves the standing shield as the very same object; the 50 hit after it
            // brings back a full ttl of 25.
            Assert.Same(shield, Shield(player));
            Hit(player, 50f);
            Assert.Equal(25f, Shield(player)!.m_ttl);
        }

        [Fact]
        public void EitrShieldGrowsWithEitrAndHitSizeWithinItsCaps()
        {
            StartPlugin();
            var player = NewPlayer();
            player.m_eitr = 100f;
            player.m_maxEitr = 200f;
            Wear<EitrShield>(player);
            (float, float) ShieldAfter(float damage)
            {
                Hit(player, damage);
                return (Shield(player)!.m_ttl, Shield(player)!.m_absorbDamage);
            }

            Hit(player, 5f);
            Assert.Null(Shield(player));
            // At half eitr, 100 of 200, absorb grows with the hit: 80 gives 225, 30 gives 175 and
            // 15 gives 135, each with ttl 55, after 5 raised none.
            Assert.Equal((55f, 225f), ShieldAfter(80f));
            Assert.Equal(Skills.SkillType.BloodMagic, Shield(player)!.m_levelUpSkillOnBreak);
            Assert.NotEmpty(Shield(player)!.m_startEffects.m_effectPrefabs);
            Assert.Equal((55f, 175f), ShieldAfter(30f));
            Assert.Equal((55f, 135f), ShieldAfter(15f));

            // At 40 health a 5 hit keeps the standing shield, and once that is cleared a 5 hit
            // raises a small one of ttl 5, absorb 5.
            player.m_health = 40f;
            var shield = Shield(player);
            Hit(player, 5f);
            Assert.Same(shield, Shield(player));
            player.GetSEMan().m_statusEffects.Clear();
            Assert.Equal((5f, 5f), ShieldAfter(5f));

            // A full pool of 1000 reaches ttl 100 and absorb 900 for an 80 hit; an empty pool
            // still gives 20 and 125.
            player.m_eitr = player.m_maxEitr = 1000f;
            Assert.Equal((100f, 900f), ShieldAfter(80f));
            player.m_eitr = 0f;
            Assert.Equal((20f, 125f), ShieldAfter(80f));
        }

        [Fact]
        public void EitrDynamoGivesEitrByHitSizeAndBlockingWhenThePlayerHasAnEitrPool()
        {
            StartPlugin();
            var player = NewPlayer();
            player.m_maxEitr = 1000f;
            Wear<EitrDynamo>(player);
            float EitrGained(float damage)
            {
                float before = player.m_eitr;
                Hit(player, damage);
                return player.m_eitr - before;
            }

            // From 0 eitr under a cap of 1000, hits of 60, 40, 25 and 10 give 70, 40, 25 and 3,
            // and blocking lifts the 10 hit to 25.
            Assert.Equal(70f, EitrGained(60f));
            Assert.Equal(40f, EitrGained(40f));
            Assert.Equal(25f, EitrGained(25f));
            Assert.Equal(3f, EitrGained(10f));
            player.m_blocking = true;
            Assert.Equal(25f, EitrGained(10f));
            // Eitr is 163 by now; AddEitr with a cap of 0 would pull it down to 0, so a gain of
            // exactly 0 shows eitr is left alone without a pool.
            player.m_maxEitr = 0f;
            Assert.Equal(0f, EitrGained(60f));
        }

        [Fact]
        public void ButchersNailsGivesStaminaByHitSizeUntilThePieceIsTakenOff()
        {
            StartPlugin();
            var player = NewPlayer();
            var piece = Wear<ButchersNails>(player);

            // Stamina starts at 0 of 100: a 60 hit gives 40, a 5 hit 15 more and a 4 hit nothing.
            Hit(player, 60f);
            Assert.Equal(40f, player.m_stamina);
            Hit(player, 5f);
            Assert.Equal(55f, player.m_stamina);
            Hit(player, 4f);
            Assert.Equal(55f, player.m_stamina);
            // After Destroy has sent OnDisable to the piece, a 60 hit no longer adds stamina.
            UnityEngine.Object.Destroy(piece);
            Hit(player, 60f);
            Assert.Equal(55f, player.m_stamina);
        }

        [Fact]
        public void ClankaAddsMetalSoundsOnceAndRemovesThemWhenNoClankyPieceIsLeft()
        {
            StartPlugin();
            var player = NewPlayer();
            var footStep = player.gameObject.AddComponent<FootStep>();
            foreach (var motion in new[] { FootStep.MotionType.Walk, FootStep.MotionType.Run, FootStep.MotionType.Land })
                footStep.m_effects.Add(new FootStep.StepEffect { m_motionType = motion });
            string Sounds() => string.Join(" | ", footStep.m_effects.Select(step => string.Join(",", step.m_effectPrefabs.Select(prefab => prefab.name)))
                .Append(string.Join(",", player.m_jumpEffects.m_effectPrefabs.Concat(player.m_dodgeEffects.m_effectPrefabs).Select(effect => effect.m_prefab.name))));
            // Walk, Run and Land each get a plain and a boot sound, then jump and dodge one each,
            // and two Clanka pieces still add them only once.
            const string clanky = "sfx_chaos_step,sfx_chaos_bootstep | sfx_chaos_run,sfx_chaos_bootrun | sfx_chaos_land,sfx_chaos_bootrun | sfx_chaos_jump,sfx_chaos_dodge";

            var chest = Wear<Clanka>(player);
            var legs = Wear<Clanka>(player);
            Assert.Equal(clanky, Sounds());

            // The leg slot still names a Chaos piece, so removing the chest keeps every sound;
            // with that hash cleared, removing the legs leaves three empty step lists and no jump
            // or dodge effects.
            player.m_visEquipment.m_currentLegItemHash = "ChaosPlateLegs".GetStableHashCode();
            UnityEngine.Object.Destroy(chest);
            Assert.Equal(clanky, Sounds());
            player.m_visEquipment.m_currentLegItemHash = 0;
            UnityEngine.Object.Destroy(legs);
            Assert.Equal(" |  |  | ", Sounds());
        }
    }
}
