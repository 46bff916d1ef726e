namespace LandeLor.GameCommon
{
	/// <summary>
	/// State of a quest in the quest/show reply (QuestInfoLst): 1 none, 2 new, 3 cleared.
	/// </summary>
	public enum eQuestState
	{
		Cleared = 3,
	}
}
