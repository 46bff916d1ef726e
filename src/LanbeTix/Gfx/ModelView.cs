/*
 * Keeps a 3D GameObject in front of a camera at the screen point that matches this 2D view, so a
 * model can sit inside the layout. Each Update first runs the base update to refresh the view's
 * position. It then converts that position to screen pixels, picks a depth from ModelZ adjusted
 * for letterboxing, and turns the result into a world position with the camera. Finally the model
 * is turned to face the camera and rotated by ModelDir. Nothing moves until both gameobject and
 * camera are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	public class ModelView : ViewBase
	{
		private Vector3 m_ScreenPos = new Vector3(0, 0, 0);
		private GameObject m_gameobject = null;
		private UnityEngine.Camera m_camera = null;
		private float m_ModelZ = 0;

		/// <summary>
		/// Kept at unit length by the ModelDir setter; the default points along +z.
		/// </summary>
		private Vector3 m_ModelDir = new Vector3(0, 0, 1);

		public GameObject gameobject
		{
			get { return m_gameobject; }
			set { m_gameobject = value; }
		}

		public UnityEngine.Camera camera
		{
			get { return m_camera; }
			set { m_camera = value; }
		}

		public float ModelZ
		{
			get { return m_ModelZ; }
			set { m_ModelZ = value; }
		}
		
		public Vector3 ModelDir
		{
			get { return m_ModelDir; }
			set { m_ModelDir = value; m_ModelDir.Normalize(); }
		}

		public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			if (enabled)
			{
				base.Update(parentMat, parentCol, isApplyParentColor);

				if (m_gameobject != null && m_camera != null)
				{
					// Layout coordinates are offset, then divided by the rendering scale. For
					// example, X=200, offset.x=40 and renderingScale=2 give 120 pixels. The y is
					// measured from the screen bottom, as ScreenToWorldPoint expects.
					float rscale = 1 / PostRenderManager.renderingScale;
					m_ScreenPos.x = (this.X + PostRenderManager.offset.x) * rscale;
					m_ScreenPos.y = SystemManager.ScreenSize.y - (this.Y + PostRenderManager.offset.y) * rscale;

					float uniheight;
					if (LandeLor.AppEnv.letterBoxDirection == LandeLor.AppEnv.LetterBoxDirection.VERTICAL)
					{
						// For example, ModelZ=10 with a letterBoxCoveredRatio of 0.2 gives a depth
						// of 12.5 beyond the near clip plane.
						uniheight = m_ModelZ / (1.0f - PostRenderManager.letterBoxCoveredRatio);
					}
					else
					{
						if (PostRenderManager.letterBoxEnabled)
						{
							uniheight = m_ModelZ;
						}
						else
						{
							uniheight = m_ModelZ * SystemManager.BaseAspect / SystemManager.ScreenAspect;
						}
					}
					m_ScreenPos.z = m_camera.nearClipPlane + uniheight;

					m_gameobject.transform.position = m_camera.ScreenToWorldPoint(m_ScreenPos);

					// ModelDir is negated and taken into camera space, then applied after LookAt,
					// so it tilts the model relative to facing the camera.
					Vector3 dir = m_camera.worldToCameraMatrix.MultiplyVector(-m_ModelDir);
					Quaternion rot = Quaternion.LookRotation(dir);

					m_gameobject.transform.LookAt(m_camera.transform.position);
					m_gameobject.transform.rotation *= rot;
				}

			}
		}
		
		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			ModelView v = (ModelView)(view);
			// GameObject and Camera are reference types, so a copy drives the same model and
			// camera as the original.
			v.gameobject = m_gameobject;
			v.camera = m_camera;
			v.ModelZ = m_ModelZ;
			v.ModelDir = m_ModelDir;
		}
		public override ViewBase DeepClone()
		{
			ModelView clone = new ModelView();
			this.CopyTo(clone);
			return clone;
		}
	}
}
