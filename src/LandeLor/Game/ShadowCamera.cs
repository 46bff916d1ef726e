/*
 * Renders this camera's view with a square aspect and a replacement shader, and each frame passes
 * its combined projection and view matrix to the receiving plane's material as "_cameraMatrix".
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class ShadowCamera : MonoBehaviour
	{
		public Shader m_shader;
		public GameObject m_recvPlane;

		// Use this for initialization
		void Start ()
		{
			if( m_shader ){
				camera.aspect = 1f;
				camera.SetReplacementShader( m_shader , null );
			}
		}
	
		// Update is called once per frame
		void Update ()
		{
			if( m_recvPlane.renderer ){
				Matrix4x4 cameraMatrix = camera.projectionMatrix * camera.worldToCameraMatrix;
				m_recvPlane.renderer.material.SetMatrix( "_cameraMatrix" , cameraMatrix );
			}
		}
	}
}
