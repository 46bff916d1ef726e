/*
 * Carries one attack from launch to damage. Create builds a hidden root object holding a
 * single-target effect and an all-target effect, both chosen by element, plus a separate copy of
 * an animated reference object. If the scene has an object named "AttackEffect", the root and the
 * copy are parented under it. A Launch overload sets the target, flight time and side, then shows
 * the matching effect. Each Update advances a timer and moves the root along its path. When the
 * timer reaches the flight time, the effect applies damage through RequestDamage and hides itself.
 * Damage or DamageArray must be filled before arrival, and Release or OnDestroy removes the
 * animation copy.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class AttackEffect : MonoBehaviour
	{
		private GameObject	m_root;
		private GameObject	m_effect;
		private GameObject	m_effectAll;

		private GameObject	m_owner;
		private GameObject	m_target;
		private Enemy		m_targetEnemy;
		private Vector3		m_launchPosition;
		private	float		m_time;
		private	float		m_attackTime;
		/// <summary>
		/// A value of -1 means no clip length is known. It is read only on the launch path taken
		/// when m_bBullet is false.
		/// </summary>
		private	float		m_attackTimeLength			= -1.0f;
		/// <summary>
		/// Per-target damage for all-target attacks, where index i pairs with enemy i or party
		/// member i. With five slots, more than five targets would index past the end.
		/// </summary>
		private	int[]		m_damageArray				= new int[5];
		private	int			m_damage;
		private BelratorGlobal.emElement	m_attribute;
		private BelratorGlobal.emAttackType m_attackType;
		private	bool		m_isAll;
		private	bool		m_toEnemy;

		private GameObject	m_animationRef				= null;
		private bool		m_motionEnable				= false;
		private bool		m_bBullet					= false;
	
		public AttackEffect(){}

		public int  Damage{ get{ return m_damage;}	set { m_damage = value;}}
		public int[]DamageArray{ get{ return m_damageArray; }}

		/// <summary>
		/// Instantiates both effect prefabs for the element at the origin, hides them and parents
		/// them to the new root. FIRE, TREE and WATER each get their own pair, and every other
		/// element uses the NONE pair. The first entry of the effect animation table supplies both
		/// the clip length and the object copied for the arc path.
		/// </summary>
		private static AttackEffect CreateBullet(BelratorGlobal.emElement attribute, BelratorGlobal.emAttackType attackType)
		{
			// 弾エフェクト作成
			GameObject go = new GameObject("AttackEffect[" + attribute.ToString() + "](" + attackType.ToString() + ")");
			if(go != null)
			{
				go.SetActive(false);
				// These defaults are always overwritten by the switch below, whose default branch
				// covers every element it does not name.
				QuestDataManager.eEffectID unitEffectId = QuestDataManager.eEffectID.ATTACK_FIRE;
				QuestDataManager.eEffectID unitEffectIdAll = QuestDataManager.eEffectID.ATTACK_FIRE_ALL;
				switch(attribute)
				{
				case BelratorGlobal.emElement.FIRE  : unitEffectId = QuestDataManager.eEffectID.ATTACK_FIRE;  unitEffectIdAll = QuestDataManager.eEffectID.ATTACK_FIRE_ALL;  break;
				case BelratorGlobal.emElement.TREE  : unitEffectId = QuestDataManager.eEffectID.ATTACK_TREE;  unitEffectIdAll = QuestDataManager.eEffectID.ATTACK_TREE_ALL;  break;
				case BelratorGlobal.emElement.WATER : unitEffectId = QuestDataManager.eEffectID.ATTACK_WATER; unitEffectIdAll = QuestDataManager.eEffectID.ATTACK_WATER_ALL; break;
				default:						  unitEffectId = QuestDataManager.eEffectID.ATTACK_NONE;  unitEffectIdAll = QuestDataManager.eEffectID.ATTACK_NONE_ALL;  break;
				}

				AttackEffect attckEffect = go.AddComponent<AttackEffect>();
				if(attckEffect!=null)
				{
					attckEffect.m_root	= go;
					attckEffect.m_bBullet = true;
					// The prefab tables are indexed by the effect enum cast to int.
					GameObject unitEffectPrefab = QuestDataManager.Instance.EffectPrefabTable[(int)unitEffectId];
					GameObject unitEffectPrefabAll = QuestDataManager.Instance.EffectPrefabTable[(int)unitEffectIdAll];
					GameObject effect = GameObject.Instantiate(unitEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					GameObject effectAll = GameObject.Instantiate(unitEffectPrefabAll, Vector3.zero, Quaternion.identity) as GameObject;
					if(effect!=null)
					{
						effect.SetActive(false);
						effect.transform.parent = go.transform;
					}
					if(effectAll!=null)
					{
						effectAll.SetActive(false);
						effectAll.transform.parent = go.transform;
					}
					attckEffect.m_effect = effect;
					attckEffect.m_effectAll = effectAll;

					// エフェクトの再生長
					GameObject orgEffect;
					orgEffect = QuestDataManager.Instance.EffectAnimationTable[0];
					if(orgEffect && orgEffect.animation && orgEffect.animation.clip)
					{
						attckEffect.m_attackTimeLength = orgEffect.animation.clip.length;
					}else{
						attckEffect.m_attackTimeLength = -1.0f;
					}

					// エフェクトの参照を作成(歯車落下位置計算用)
					GameObject animRef = orgEffect ? GameObject.Instantiate(orgEffect, Vector3.zero, Quaternion.identity) as GameObject : null;
					if(animRef!=null)
					{
						animRef.SetActive(false);
						attckEffect.m_animationRef = animRef;
					}

					return attckEffect;
				}
				// Reached only when AddComponent returned null. The empty root is destroyed so it
				// does not stay in the scene.
				GameObject.Destroy(go);
			}
			return null;
		}

		public static AttackEffect Create(GameObject owner, BelratorGlobal.emElement attribute, BelratorGlobal.emAttackType attackType)
		{
			// The parent is found by name on every call. If no such object exists, the root stays
			// at the top of the scene hierarchy.
			GameObject goEffect = GameObject.Find("AttackEffect");
			AttackEffect attckEffect = CreateBullet(attribute, attackType);
			if(attckEffect)
			{
				attckEffect.m_owner = owner;
				// A negative attack time marks the effect as idle, so IsLaunch reports false until
				// a launch succeeds.
				attckEffect.m_attackTime = -1.0f;
				attckEffect.m_target = null;
				attckEffect.m_attribute = attribute;
				attckEffect.m_attackType = attackType;
				if(goEffect != null)
				{
					attckEffect.m_root.transform.parent = goEffect.transform;
					if(attckEffect.m_animationRef != null)
					{
						attckEffect.m_animationRef.transform.parent = goEffect.transform;
					}
				}
				attckEffect.m_root.SetActive(false);
			}

			return attckEffect;
		}

		/// <summary>
		/// Destroys only the animation copy, since it lives outside the root. The root itself is
		/// left alone.
		/// </summary>
		public void Release()
		{
			if(m_animationRef)
			{
				GameObject.Destroy(m_animationRef);
				m_animationRef = null;
			}
		}

		void OnDestroy()
		{
			Release();
		}

		/// <summary>
		/// Restarts the reference animation at the given speed and returns its scaled duration. For
		/// example, a 1.2 s clip at speed 2 returns 0.6 s. If there is no animated reference, it
		/// returns -1 and leaves m_motionEnable false, so CalcPosition falls back to a straight
		/// line.
		/// </summary>
		private float SetLaunchMotion(float speed)
		{
			float ret = -1.0f;

			m_motionEnable = false;

			// アニメーションセット
			if(m_animationRef && m_animationRef.animation && m_animationRef.animation.clip)
			{
				m_animationRef.animation.Rewind();
				// 速度調整
				foreach(AnimationState a in m_animationRef.animation)
				{
					a.speed = speed;
				}
				m_animationRef.animation.Play();
				m_animationRef.SetActive(true);
				m_animationRef.animation.wrapMode = WrapMode.Once;
				ret = m_animationRef.animation.clip.length / speed;

				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ATTACK);
				m_motionEnable = true;
			}

			return ret;
		}

		/// <summary>
		/// Chooses the flight time in one of three ways: the motion duration when the motion
		/// started, the clip length divided by speed on the non-bullet path when a length is known,
		/// or otherwise attackTime divided by speed. For example, 0.9 at speed 1.5 gives 0.6 s.
		/// </summary>
		private void LaunchBullet(Vector3 position, float attackTime, float speed, GameObject target, Enemy targetEnemy, bool isAll, bool toEnemy)
		{
			if(m_bBullet)
			{
				// パーティメンバー上段攻撃アニメーションを実再生
				// 歯車アニメーションを起動
				float animTime = SetLaunchMotion(speed);
				if(m_motionEnable)
				{
					m_attackTime = animTime;
				}else{
					// 存在しない場合
					m_attackTime = attackTime / speed;
				}
			}else{
				if(m_attackTimeLength > 0.0f)
				{
					// 攻撃スプライトの再生時間を攻撃エフェクトアニメーションに採用
					m_attackTime = m_attackTimeLength / speed;
				}else{
					// 敵エフェクトの場合
					m_attackTime = attackTime / speed;
				}
			}
			// A flight time of zero or less, such as attackTime 0 with no motion, launches nothing
			// and leaves IsLaunch false.
			if(m_attackTime > 0)
			{
				m_root.transform.position = position;
				m_target = target;
				m_launchPosition = position;
				m_time = 0.0f;
				m_targetEnemy = targetEnemy;
				m_isAll = isAll;
				m_toEnemy = toEnemy;
				SetBulletActive(true);
			}
		}

		/// <summary>
		/// An area launch with no single target. toEnemy selects whether enemies or party members
		/// take the damage.
		/// </summary>
		public void Launch(Vector3 position, float attackTime, float speed, bool toEnemy)
		{
			LaunchBullet(position, attackTime, speed, null, null, true, toEnemy);
		}

		public void Launch(Vector3 position, Enemy target, float attackTime, float speed)
		{
			// target must not be null, because its gameObject is read before launch.
			LaunchBullet(position, attackTime, speed, target.gameObject, target, false, true);
		}

		public void Launch(Vector3 position, PartyMember target, float attackTime, float speed)
		{
			LaunchBullet(position, attackTime, speed, target.gameObject, null, false, false);
		}

		/// <summary>
		/// The owner must carry a PartyMember when attacking enemies and an Enemy otherwise, and
		/// that component is passed as the attacker. All-target hits read DamageArray by slot and
		/// skip empty slots, while single hits read Damage. The camera reacts only when at least
		/// one target was damaged.
		/// </summary>
		private void RequestDamage()
		{
			if(m_toEnemy)
			{
				PartyMember	ally = m_owner.GetComponent<PartyMember>();
				bool bHit = false;

				if(m_isAll)
				{
					for ( int i = 0; i < QuestScene.Instance.GetNumEnemys() ; i++ )
					{
						Enemy target = QuestScene.Instance.GetEnemy(i);
						if(target != null )
						{
							target.DamageEffect(ally, m_damageArray[i]);
							bHit = true;
						}
					}
				}else{
					// 敵にダメージ
					m_targetEnemy.DamageEffect(ally, m_damage);
					m_targetEnemy = null;
					bHit = true;
				}
				if(bHit)
				{
					// カメラをランダムに動かして戦闘が発生したことを表現する
					QuestSceneCamera.Instance.HitEffect();
				}
			}else{
				Enemy	enemy = m_owner.GetComponent<Enemy>();
				bool bHit = false;

				if (m_isAll)
				{
					// ヒットエフェクト生成
					QuestDataManager.eEffectID hitEffectId = QuestDataManager.Instance.GetHitEffectId(m_attribute, m_attackType);
					// Only the all-party hit spawns a hit effect here, at the origin and set to
					// destroy itself when finished.
					EffectManager.Instance.CreateEffect(QuestDataManager.Instance.EffectPrefabTable[(int)hitEffectId], Vector3.zero, Quaternion.identity, 1.0f, true);

					// プレイヤーにダメージ
					for ( int i = 0; i < QuestScene.Instance.GetNumPartyMembers() ; i++ )
					{
						PartyMember member = QuestScene.Instance.GetPartyMember(i);
						if(member != null)
						{
							member.DamageEffect(enemy, m_damageArray[i]);
							bHit = true;
						}
					}
				}else{
					// If the launched target has no PartyMember component, no damage is dealt and
					// the camera does not react.
					PartyMember member = m_target.GetComponent<PartyMember>();
					if(member)
					{
						member.DamageEffect(enemy, m_damage);
						bHit = true;
					}
				}
				if(bHit)
				{
					// カメラをランダムに動かして戦闘が発生したことを表現する
					QuestSceneCamera.Instance.DamageEffect();
				}
			}
		}

		/// <summary>
		/// Shows the effect that matches m_isAll and hides the other one. Both effects must exist
		/// whenever the shown one does, because the other is switched off without a null check.
		/// </summary>
		private void SetBulletActive(bool enable)
		{
			m_root.SetActive(enable);
			if(m_isAll)
			{
				if(m_effectAll!=null)
				{
					m_effectAll.SetActive(enable);
					m_effect.SetActive(false);
				}
			}else{
				if(m_effect!=null)
				{
					m_effect.SetActive(enable);
					m_effectAll.SetActive(false);
				}
			}
			if(m_animationRef != null)
			{
				m_animationRef.SetActive(enable);
			}
		}

		/// <summary>
		/// On the bullet path, damage is requested before the visuals are hidden, while the other
		/// path hides first. The flight goal is the enemy's effect position, else the target's
		/// position, else, for an enemy's all-party attack, a point just past the camera's near
		/// plane. Player area attacks keep the origin as their goal.
		/// </summary>
		private void Update()
		{
			if(m_bBullet)
			{
				// プレイヤー攻撃
				if(m_attackTime > 0.0f)
				{
					m_time += Time.deltaTime;
					if(m_time >= m_attackTime)
					{
						m_attackTime = -1.0f;
						RequestDamage();
						SetBulletActive(false);
						m_target = null;
					}
					else
					{
						Vector3	goalPosition = Vector3.zero;
						if(m_targetEnemy)
						{
							goalPosition = m_targetEnemy.GetEffectPosition();
						}
						else if(m_target)
						{
							goalPosition = m_target.transform.position;
						}else if(!m_toEnemy){
							// 敵の全体攻撃
							// 衝突点はカメラの射影面.
							Camera	cam = QuestScene.Instance.MainCamera;
							if(cam)
							{
								// Screen position (0, 0) is the lower-left corner, and the depth
								// sits 0.01 beyond the near clip plane so the point lies in front
								// of the camera.
								Vector3 screenPos = new Vector3(0.0f, 0.0f, cam.nearClipPlane+0.01f);
								goalPosition = cam.ScreenToWorldPoint(screenPos);
							}
						}
						// The ratio grows from 0 toward 1 over the flight. Arrival at 1 is handled
						// by the damage branch above, not here.
						Vector3 newPos = CalcPosition(m_launchPosition, goalPosition, m_time/m_attackTime);

						m_root.transform.position = newPos;
					}
				}
			}else{
				// 敵の攻撃エフェクト
				if(m_attackTime > 0)
				{
					m_time += Time.deltaTime;
					if(m_time >= m_attackTime)
					{
						m_attackTime = -1.0f;
						SetBulletActive(false);
						RequestDamage();
						m_target = null;
					}
				}
			}
		}

		/// <summary>
		/// While the motion plays, the reference object's animated local position is scaled by the
		/// start-to-goal distance divided by 1.2 and mapped into a frame at start facing the goal.
		/// For example, a distance of 12 gives scale 10, so an offset of (0,0,1) lands 10 units
		/// toward the goal. In this branch ratio is ignored. Otherwise the position is a plain
		/// lerp, where ratio 0.5 gives the midpoint.
		/// </summary>
		private Vector3 CalcPosition(Vector3 start, Vector3 goal, float ratio)
		{
			Vector3 retPosition;
			if(m_motionEnable)
			{
				const float FALL_RATE = 1.2f;
				float distance = Vector3.Distance(start, goal);
				float realDistance = distance/FALL_RATE;
				retPosition = m_animationRef.transform.position;
				retPosition.x *= realDistance;
				retPosition.y *= realDistance;
				retPosition.z *= realDistance;
				Matrix4x4 mat = Matrix4x4.identity;
				mat.SetTRS(start, Quaternion.LookRotation(goal-start), Vector3.one);
				retPosition = mat.MultiplyPoint(retPosition);
			}
			else
			{
				retPosition = Vector3.Lerp(start, goal, ratio);
			}
			return retPosition;
		}

		/// <summary>
		/// True from a successful launch until arrival, when the attack time is reset to -1.
		/// </summary>
		public bool IsLaunch(){ return (m_attackTime > 0.0f); }
	}
}
