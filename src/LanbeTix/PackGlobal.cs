namespace LanbeTix {
	/// <summary>
	/// Values shared by the packed GUI data.
	/// </summary>
	public static class PackGlobal {
		// 大会報酬の種類 (0 none, 1 an item or coins: TournamentTop.SetItemById shows it, 2 a monster)
		public enum emArenaRewardType {
			Null = 0,
			Coin = 1,
			Character = 2,
		}
	}
}
