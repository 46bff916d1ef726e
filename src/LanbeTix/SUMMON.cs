namespace LanbeTix {
	/// <summary>
	/// Constants of the summon screens.
	/// </summary>
	public static class SUMMON {
		// 召喚ボタン00の説明ラベル: 1 the PR label, 2 the ticket label; any other value hides both.
		public enum SETUMEI_TYPE_00 {
			PR = 1,
			TICKET = 2,
		}
		// 召喚ボタン01の説明ラベル: 1 shows it.
		public enum SETUMEI_TYPE_01 {
			PE = 1,
		}
	}
}
