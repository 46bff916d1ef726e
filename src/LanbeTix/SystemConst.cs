namespace LanbeTix {
	/// <summary>
	/// Device locale values the platform layer reports.
	/// </summary>
	public static class SystemConst {
		public enum Language {
			Japanese,
			English,
			French,
			German,
			Italian,
			Chinese_zh_Hans,
			Chinese_zh_Hant,
			Korean,
		}

		public enum Country {
			Japan,
			UnitedStates,
			UnitedKingdom,
			France,
			Italy,
			Germany,
			Korea,
			China,
			Taiwan,
		}
	}
}
