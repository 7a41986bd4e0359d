/*
 * Wraps a BitArray so all bits can be set to one value or checked for all holding one value, each
 * by a linear scan.
 */
using System.Collections;

namespace Torrerix.Core
{
	public class BoolArray
	{
		protected BitArray _BitArray;

		public BoolArray()
		{
		}
		
		public BoolArray(int aSize)
		{
			_BitArray = new BitArray(aSize);
		}

		public void Reset(bool aValue)
		{
			int i;
			for (i = 0; i < _BitArray.Count; i++)
			{
				_BitArray[i] = aValue;
			}
		}

		public bool AreAll(bool aValue)
		{
			int i;
			for (i = 0; i < _BitArray.Count; i++)
			{
				if (_BitArray[i] != aValue)
				{
					return false;
				}
			}
			// A zero-length array returns true.
			return true;
		}
	}
}
