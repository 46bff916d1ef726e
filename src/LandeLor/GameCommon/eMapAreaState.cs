namespace LandeLor.GameCommon
{
	/// <summary>
	/// AreaState of an area in the quest/map reply (MapAreaInfoList). The server sends 1 locked,
	/// 2 open and not cleared, 3 open and cleared (BelratorGlobal.AREA_STATE_*), and 4 for an
	/// area that was cleared and is closed again (MapScene leaves such an area as it is).
	/// </summary>
	public enum eMapAreaState
	{
		OpendClear = 3,
		CloseClear = 4,
	}
}
