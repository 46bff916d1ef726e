/*
 * Builds a new list from the owned entries, keeping only those whose _info.ID is zero or more and,
 * for every type except eRefine_All, whose Attribute is the matching element. The input list is
 * left as it is, and a type with no case in the switch, such as eRefine_Max, gives an empty list.
 */
using System.Collections.Generic;

namespace LandeLor.Game
{
	//------------------------------------------------
	// フィルター処理
	//------------------------------------------------
	public class clRefineMonster
	{
		//　フィルターの種類
		public enum RefineType
		{
			eRefine_All = 0,
			eRefine_Fire,
			eRefine_Water,
			eRefine_Wood,		// 木属性
			eRefine_Void,		// 無属性
			eRefine_Max
		}

		//------------------------------------------------
		// フィルター処理
		// info  : フィルター対象
		// type  : フィルターの種類
		//------------------------------------------------
		public static List<PossessionData> Refine( List<PossessionData> info, RefineType type )
		{
			// Each call makes a fresh list, so callers can reorder or clear the result without
			// touching info. Kept entries stay in their input order.
			List< PossessionData > result = new List< PossessionData >();

			switch(type){

			case RefineType.eRefine_All:
				foreach(PossessionData data in info)
				{
					// A negative ID is dropped under every filter, so an entry with ID -1 never
					// appears even under eRefine_All.
					if( data._info.ID >= 0 ){
						result.Add( data );
					}
				}
				break;
			case RefineType.eRefine_Fire:
				foreach( PossessionData data in info)
				{
					if( data._info.Attribute == BelratorGlobal.emElement.FIRE && data._info.ID >= 0)
					{
						result.Add( data );
					}
				}
				break;
			case RefineType.eRefine_Water:
				foreach( PossessionData data in info)
				{
					if( data._info.Attribute == BelratorGlobal.emElement.WATER && data._info.ID >= 0)
					{
						result.Add( data );
					}
				}
				break;
			case RefineType.eRefine_Wood:
				foreach( PossessionData data in info)
				{
					if( data._info.Attribute == BelratorGlobal.emElement.TREE && data._info.ID >= 0)
					{
						result.Add( data );
					}
				}
				break;
			case RefineType.eRefine_Void:
				foreach( PossessionData data in info)
				{
					if( data._info.Attribute == BelratorGlobal.emElement.NONE && data._info.ID >= 0)
					{
						result.Add( data );
					}
				}
				break;
			}

			return result;
		}
	}


}
