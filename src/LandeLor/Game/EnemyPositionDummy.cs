/*
 * Removes the mesh filter and renderer on wake, leaving an invisible object that only marks a
 * position.
 */
using UnityEngine;

namespace LandeLor.Game
{
	public class EnemyPositionDummy : MonoBehaviour
	{
		void Awake()
		{
			var mf = gameObject.GetComponent<MeshFilter>();
			if (mf)
			{
				Destroy(mf);
			}

			var mr = gameObject.GetComponent<MeshRenderer>();
			if (mr)
			{
				Destroy(mr);
			}
		}
	}
}
