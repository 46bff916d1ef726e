namespace LanbeTix {
	/// <summary>
	/// Values shared by the packed GUI data.
	/// </summary>
	public static class PackGlobal {
		// 大会報酬の種類 (the int sent with a reward: 0 none, 1 character, 2 coin)
		public enum emArenaRewardType {
			Null = 0,
			Character = 1,
			Coin = 2,
		}
	}
}
