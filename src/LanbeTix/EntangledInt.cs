/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using UnityEngine;

namespace LanbeTix
{
	public class EntangledInt
	{
		public EntangledInt () {
		}

	}
}
