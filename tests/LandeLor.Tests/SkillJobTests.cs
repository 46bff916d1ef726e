using System;
using LandeLor.Game;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Skills: the damage rules of the battle's scripts, tried on the live members and enemy of the
	/// first quest (played from the start) when the genre is first to be chosen.
	/// </summary>
	public class SkillJobTests
	{
		/// <summary>Runs check once on the battle's scene and the first member's target; false if it never could.</summary>
		static bool AtGenreSelect(string name, Action<QuestScene, Enemy> check)
		{
			bool done = false;
			string output = BattleJobTests.PlayFirstQuest(name, () => {
				if (done || Application.loadedLevelName != "QuestScene") return;
				QuestScene scene = QuestScene.Instance;
				if (scene == null || scene.m_lua == null || scene.StepName != "GENRE_SELECT") return;
				Enemy enemy = scene.GetTargetEnemy(scene.GetPartyMember(0));
				if (enemy == null) return;
				check(scene, enemy);
				done = true;
			});
			return done;
		}

		static PartyMember Member(QuestScene scene, BelratorGlobal.emElement element)
		{
			for (int i = 0; i < scene.GetNumPartyMembers(); i++)
				if (scene.GetPartyMember(i).Attribute == element) return scene.GetPartyMember(i);
			return null;
		}

		[Fact]
		public void EnemyDamageTakesTheElementRatioOfTheHit()
		{
			int fire = 0, fireDouble = 0, water = 0, waterAfter = 0;
			Assert.True(AtGenreSelect("element", (scene, enemy) => {
				fire = enemy.CalcDamage(Member(scene, BelratorGlobal.emElement.FIRE));
				water = enemy.CalcDamage(Member(scene, BelratorGlobal.emElement.WATER));
				enemy.SetAttributeDamageRatio(BelratorGlobal.emElement.FIRE, 2f);
				fireDouble = enemy.CalcDamage(Member(scene, BelratorGlobal.emElement.FIRE));
				waterAfter = enemy.CalcDamage(Member(scene, BelratorGlobal.emElement.WATER));
				enemy.SetAttributeDamageRatio(BelratorGlobal.emElement.FIRE, 1f);
			}));
			Assert.InRange(fireDouble, fire * 2 - 1, fire * 2 + 1);   // rounded once, not twice
			Assert.Equal(water, waterAfter);
		}

		[Fact]
		public void StrikeQuickMagicHitsTheTargetForItsPercentOfAnAttack()
		{
			int check = -1, hp = 0, hit = 0, after = 0;
			bool fired = false;
			Assert.True(AtGenreSelect("quick", (scene, enemy) => {
				PartyMember m = scene.GetPartyMember(0);
				m.AttackAttributeEnable = true;
				check = m.CheckQuickMagic();
				hp = enemy.HP;
				hit = enemy.CalcDamage(m, m.QuickMagic.GetParam(0) / 100f);
				fired = m.ExecuteQuickMagic() != null;
				after = enemy.HP;
				m.AttackAttributeEnable = false;
			}));
			Assert.Equal(0, check);
			Assert.True(fired);
			Assert.Equal(hp - hit, after);
		}
	}
}
