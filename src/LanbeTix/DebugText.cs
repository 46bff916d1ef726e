/*
 * DebugTextObject destroys its guiText material and its own GameObject on its first Update, so it
 * lasts about one frame; the DebugText draw and position methods have empty bodies and draw
 * nothing.
 */
using UnityEngine;

namespace LanbeTix {
	public class DebugTextObject : MonoBehaviour {
		void Awake () {
		}
		void Update () {
			Destroy(gameObject.guiText.material);
			Destroy(gameObject);
		}
	}

	public class DebugText {
		static public void DrawUR(string str, params Color[] color) {
		}
		static public void DrawUL(string str, params Color[] color) {
		}
		static public void DrawLR(string str, params Color[] color) {
		}
		static public void DrawLL(string str, params Color[] color) {
		}
		static public void DrawFree(float x, float y, string str, params Color[] color) {
		}
		static public void SetBasePosition(float x, float y) {
		}
		static public void DrawNext(string str, params Color[] color) {
		}
	}
}
