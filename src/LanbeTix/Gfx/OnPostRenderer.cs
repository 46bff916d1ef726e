/*
 * Collects render elements into four groups and draws them with immediate-mode GL in the camera's
 * pre-render step. Groups are drawn in index order, so later groups appear over earlier ones.
 * Lists are emptied after drawing, and each frame while the camera is disabled, so elements must
 * be added again every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanbeTix.Gfx
{
	public class OnPostRenderer : MonoBehaviour
	{
		// 再描画データのリストは通常のデフォルトグループ
		public const int GROUP_DEFAULT = 0;

		// フェードグループは最前面に描画する必要があるため
		public const int GROUP_FADE = 1;

		// ロードアイコンもフェードの前に描画する必要があります
		public const int GROUP_LOADICON = 2;

		// システムグループはフェードの前に描画する必要があるため
		public const int GROUP_SYSTEM = 3;

		public const int GROUP_COUNT = 4;

		private List<List<IRenderElement>> mElementList;

		// カメラ
		private Camera mCamera2D;

		private void Awake()
		{
			DontDestroyOnLoad(this);

			mElementList = new List<List<IRenderElement>>();
			for( int i = 0; i < GROUP_COUNT ; ++i ) {
				List<IRenderElement> li = new List<IRenderElement>();
				mElementList.Add(li);
			}
		}

		private void Start()
		{
			mCamera2D = camera;
			ClearSpriteList();
		}

		private void Update()
		{
			if (mCamera2D.camera.enabled == false)
			{
				ClearSpriteList();
			}
		}

		private void OnPreRender()
		{
			// Drawing, and the clear that follows it, happen only while PostRenderManager reports
			// useGL.
			if (PostRenderManager.Instance.useGL)
			{
				foreach( List<IRenderElement> li in mElementList ) {
					RenderElementList(li);
					li.Clear();
				}
			}
		}

		private void OnPostRender()
		{
		}

		/// <summary>
		/// The group must be 0 to GROUP_COUNT - 1, otherwise the list indexer throws.
		/// </summary>
		public void AddElement(IRenderElement elem, int group)
		{
			// 描画する要素をリストの末尾に登録する
			mElementList[group].Add(elem);
		}

		public void ClearSpriteList()
		{
			foreach( List<IRenderElement> li in mElementList ) {
				li.Clear();
			}
		}

		public float CameraDepth
		{
			set { mCamera2D.depth = value; }
			get { return mCamera2D.depth; }
		}

		public bool EnabledGuiLayer
		{
			set { var c = GetComponent<GUILayer>(); c.enabled = value; }
			get { var c = GetComponent<GUILayer>(); return c.enabled; }
		}

		private void RenderElementList(List<IRenderElement> elementList)
		{
			// Empty groups return before the matrix push and before reading element 0.
			if (elementList.Count == 0) { return; }

			// ここから独自ルールの描画を開始する
			GL.PushMatrix();
			PostRenderManager.Instance.GL_LoadPixelMatrix();
			GL.LoadIdentity();

			// Consecutive elements share one Begin/End pair until IsChange reports a change. For
			// A1, A2, B the calls are A1.Begin, A1.Render, A2.Render, A2.End, B.Begin, B.Render,
			// B.End, so End can run on a different element than Begin did.
			IRenderElement currentElement = elementList[0];
			currentElement.Begin();

			int lastIndex = elementList.Count - 1;
			for (int i = 0; i < lastIndex; ++i)
			{
				currentElement.Render();

				IRenderElement nextElement =  elementList[i+1];

				if( currentElement.IsChange(nextElement) )
				{
					currentElement.End();
					nextElement.Begin();
				}

				currentElement = nextElement;
			}

			currentElement = elementList[lastIndex];
			currentElement.Render();
			currentElement.End();

			GL.PopMatrix();
		}
	}

}
