/*
 * Forwards animation events from the object it sits on: attacks to a sibling Enemy component,
 * rumbles to the quest camera, and steps to the summon animation manager.
 */
using UnityEngine;
using LandeLor.Game;

namespace LandeLor
{
	public class AnimationCallback : MonoBehaviour
	{
		public AnimationCallback(  ){}
		public void Event( string eventName ){}
		public void Attack()
		{
			Enemy enemy = gameObject.GetComponent<Enemy>();
			if( enemy != null ){
				enemy.LaunchAttackEffect();
			}
		}
		public void EventCameraRumble( string param )
		{
			QuestSceneCamera camera = null;
			if( QuestScene.Instance != null ){
				camera = QuestScene.Instance.CameraScript;
			}else{
				GameObject obj = GameObject.Find( "Main Camera");
				if( obj != null ){
					camera = obj.GetComponent<QuestSceneCamera>();
				}
			}
			if( camera != null ){
				camera.RumbleEX( param );
			}
		}
		public void AnimeStep()
		{
			if( SummonAnimeManager.Instance != null ){
				SummonAnimeManager.Instance.Step();
			}
		}
	}
}
