/*
 * Produces 32-bit values with a four-word xorshift generator: the seed sets only the first word,
 * the other three start from fixed constants, and RandomEngine derives doubles and 64-bit values
 * from NextUInt.
 */
using System;

namespace CylaTec.Random
{
	[CLSCompliant(false)]
	public class XorshiftRNG : RandomEngine
	{
		private const uint Seed_Y = 362436069;
		private const uint Seed_Z = 521288629;
		private const uint Seed_W = 88675123;

		private uint m_x;
		private uint m_y;
		private uint m_z;
		private uint m_w;
		private uint m_seed;

		public XorshiftRNG()
		{
			// TickCount can be negative; the unchecked cast keeps its bit pattern as a uint seed.
			m_seed = unchecked((uint)Environment.TickCount);
			ResetGenerator();
		}

		public XorshiftRNG(uint seed)
		{
			m_seed = seed;
			ResetGenerator();
		}

		public override uint NextUInt()
		{
			uint t = m_x ^ (m_x << 11);
			m_x = m_y;
			m_y = m_z;
			m_z = m_w;
			return m_w = (m_w ^ (m_w >> 19)) ^ (t ^ (t >> 8));
		}

		private void ResetGenerator()
		{
			m_x = m_seed;
			m_y = Seed_Y;
			m_z = Seed_Z;
			m_w = Seed_W;
		}
	}
}
