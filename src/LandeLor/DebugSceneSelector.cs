/*
 * Draws an immediate-mode scroll list of scene buttons with an Exit button on top. Each call
 * reports whether the user stayed (Exec), picked a scene (Next, with selectedSceneName set) or
 * left (Exit). Positions go through GUIUtil.PercentageRect. The GUI skin's vertical scrollbar is
 * widened only for the length of the call.
 */
using System.Collections.Generic;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Lib;
using LanbeTix.Lib.Persistence;
using UnityEngine;

namespace LandeLor
{
    [System.Serializable]
    public class DebugSceneInfo
    {
        public string displayName = "display";
        public string sceneName = "scene";
    }

    [System.Serializable]
    public class DebugSceneSelector
    {
        public enum State
        {
            Exec,
            Next,
            Exit,
        }

        const int EXIT_BUTTON_SPAN = 2;
        const string EXIT_NAME = "Exit";

        public int x;
        public int y;
        public int width;
        public int height;

        public List<DebugSceneInfo> sceneList;

        Vector2 mScrollPosition;

        public DebugSceneSelector()
        {
            this.selectedSceneName = null;
            this.mScrollPosition = Vector2.zero;
        }

        public string selectedSceneName
        {
            get;
            private set;
        }

        public State OnGUI()
        {
            // An empty list draws nothing and keeps returning Exec, so no Exit button is ever
            // offered.
            if (0 >= this.sceneList.Count) { return State.Exec; }

            // Content height is in the same units as height: with four scenes and height 10 it is
            // 4·10 + 10 + 2 = 52.
            int useHeight = this.height * this.sceneList.Count;

            //Exitボタン用
            useHeight += this.height + EXIT_BUTTON_SPAN;
            int useWidth = this.width;

			// サイズを調整（幅）
			float prev_vsbW = GUI.skin.verticalScrollbar.fixedWidth;
			float prev_vsbtW = GUI.skin.verticalScrollbarThumb.fixedWidth;
			// The scrollbar is set to 7.5% of the screen width, and every button is narrowed by
			// that amount so the bar does not cover it.
			float new_size = Screen.width * 0.075f;
			GUI.skin.verticalScrollbar.fixedWidth = new_size;
			GUI.skin.verticalScrollbarThumb.fixedWidth = new_size;

			Rect viewRect = GUIUtil.PercentageRect(this.x, this.y, this.width, 95-this.y);
			Rect contentRect = GUIUtil.PercentageRect(0, 0, 0, useHeight);

			this.mScrollPosition = GUI.BeginScrollView(viewRect, this.mScrollPosition, contentRect);

			int drawY = 0;

			//Exitボタンだけ描画先をサイズ変更
			Rect exitRect = GUIUtil.PercentageRect(0, drawY, useWidth, this.height);
			exitRect.width -= new_size;
            if (GUI.Button(exitRect, EXIT_NAME))
            {
                // The early return must also end the scroll view and restore the skin, because
                // Begin and End calls have to pair and the skin is shared by all later GUI code.
                GUI.EndScrollView();
                GUI.skin.verticalScrollbar.fixedWidth = prev_vsbW;
                GUI.skin.verticalScrollbarThumb.fixedWidth = prev_vsbtW;
                return State.Exit;
            }
            drawY += this.height + EXIT_BUTTON_SPAN;

            DebugSceneInfo select = null;

            // After a click the loop keeps drawing the remaining buttons, and select remembers the
            // clicked entry until the scroll view is closed.
            foreach(DebugSceneInfo info in this.sceneList)
            {
				Rect btRect = GUIUtil.PercentageRect(0, drawY, useWidth, this.height);
				btRect.width -= new_size;
                if (GUI.Button( btRect, info.displayName))
                {
                    select = info;
                }
                drawY += this.height;
            }

			GUI.EndScrollView();

			
			// サイズを元に戻す
			GUI.skin.verticalScrollbar.fixedWidth = prev_vsbW;
			GUI.skin.verticalScrollbarThumb.fixedWidth = prev_vsbtW;

			if (select != null)
            {
                this.selectedSceneName = select.sceneName;
                return State.Next;
            }

            return State.Exec;
        }
    }
}
