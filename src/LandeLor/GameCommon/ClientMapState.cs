namespace LandeLor.GameCommon
{
	/// <summary>
	/// MapState of a map in the quest/map reply (MapInfoList): 2 is a map that is open and being
	/// played (MapScene.IsUnlock tests the same value).
	/// </summary>
	public enum ClientMapState
	{
		ClientMapState_Running = 2,
	}
}
