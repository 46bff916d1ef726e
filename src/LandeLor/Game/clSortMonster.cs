/*
 * Sorts a list of owned entries in place by one key. The keys are newest first by UniqueID, level,
 * rarity or cost in either direction, or HP or STR from high to low. Every key except newest
 * breaks ties by ID modulo 10000 in ascending order, so entries with the same level, for example,
 * are ordered by the last four digits of their ID. eSort_Max and any other value without a case
 * leave the list unchanged.
 */
using System.Collections.Generic;

namespace LandeLor.Game
{
	//------------------------------------------------
	// ソート処理
	//------------------------------------------------
	public class clSortMonster
	{
		//　ソートの種類
		public enum SortType
		{
			eSort_New = 0,	//　新着順
			eSort_Lv_H,		//　Lv高い順
			eSort_Lv_L,		//　Lv低い順
			eSort_Rarity_H,	//　レア度高い順
			eSort_Rarity_L,	//　レア度低い順
			eSort_Cost_H,	//　コスト高い順
			eSort_Cost_L,	//　コスト低い順
			eSort_Hp,		//　HP順
			eSort_Atk,		//　Atk順
			eSort_Max
		}

		//------------------------------------------------
		// ソート処理
		//  info  : ソート対象[0]から順にソートしていく
		//  type  : ソートの種類
		//------------------------------------------------
		public static void Sort( List<PossessionData> info, SortType type )
		{
			// List.Sort is not a stable sort, so entries equal on both the key and the ID
			// remainder may come out in any order.
			switch( type )
			{
			case SortType.eSort_New:
				// Subtracting a from b puts the larger UniqueID first. With a at 3 and b at 7 the
				// result is 4, which is positive, so a sorts after b and the entry with 7 leads.
				info.Sort(delegate( PossessionData a, PossessionData b ) { return (int)b._info.UniqueID - (int)a._info.UniqueID; });
				break;

			case SortType.eSort_Lv_H:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( y._info.Lv == x._info.Lv )
					              {
					                  // For IDs 21005 and 10003 the remainders are 1005 and 3,
					                  // giving 1002. The result is positive, so 10003 sorts first.
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              // y minus x orders from high to low: with x at Lv 12 and y at Lv
					              // 30 the result is 18, so the Lv 30 entry comes first.
					              return y._info.Lv - x._info.Lv;
					          });
				break;

			case SortType.eSort_Lv_L:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.Lv == y._info.Lv )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              // x minus y orders from low to high, the reverse of eSort_Lv_H.
					              return x._info.Lv - y._info.Lv;
					          });
				break;

			case SortType.eSort_Rarity_H:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.Rarity == y._info.Rarity )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              return y._info.Rarity - x._info.Rarity;
					          });
				break;

			case SortType.eSort_Rarity_L:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.Rarity == y._info.Rarity )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              return x._info.Rarity - y._info.Rarity;
					          });
				break;

			case SortType.eSort_Cost_H:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.Cost == y._info.Cost )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              return y._info.Cost - x._info.Cost;
					          });
				break;

			case SortType.eSort_Cost_L:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.Cost == y._info.Cost )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              return x._info.Cost - y._info.Cost;
					          });
				break;

			case SortType.eSort_Hp:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.HP == y._info.HP )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              // HP and attack only have a high-to-low order, and the attack
					              // sort reads STR.
					              return y._info.HP - x._info.HP;
					          });
				break;

			case SortType.eSort_Atk:
				info.Sort(delegate( PossessionData x, PossessionData y )
					          {
					              if( x._info.STR == y._info.STR )
					              {
					                  return x._info.ID % 10000 - y._info.ID % 10000;
					              }

					              return y._info.STR - x._info.STR;
					          });
				break;
			}
		}
	}
}
