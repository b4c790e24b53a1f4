/*
 * Static pseudo-random generator over a 16-word state, seeded once from System.Random using the
 * current tick count.
 */
using System;

public class Well512
{
	static internal uint Next(int minValue, int maxValue)
	{
		// The result lies in [minValue, maxValue) when maxValue > minValue; for example, Next(5,
		// 8) gives 5, 6 or 7.
		return ((uint)(Next() % (maxValue - minValue)) + (uint)minValue);
	}
	
	static public uint Next(uint maxValue)
	{
		return Next() % maxValue;
	}
	
	static public uint Next()
	{
		uint a, b, c, d;
		a = state[index];
		c = state[(index + 13) & 15];
		b = a ^ c ^ (a << 16) ^ (c << 15);
		c = state[(index + 9) & 15];
		c ^= (c >> 11);
		a = state[index] = b ^ c;
		d = a ^ ((a << 5) & 0xDA442D24U);
		// Adding 15 and masking with 15 steps the index back by one, so 0 becomes 15.
		index = (index + 15);
		index = index & 15;
		a = state[index];
		state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
		return state[index];
	}
	
	static Well512()
	{
		state = new uint[16];
		index = 0;
		
		System.Random rand = new Random((int)System.DateTime.Now.Ticks);
		
		for (int i = 0; i < 16; i++)
			state[i] = (uint)rand.Next();
	}
	
	static uint[] state;
	static uint index;
}
