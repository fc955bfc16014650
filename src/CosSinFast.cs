/*
 * Table-based sine and cosine: InitTab fills 1024 samples over one turn and must run before Sine
 * or Cose. Each lookup wraps the angle into 0..2π and floors it to the sample below.
 */
using UnityEngine;

public static class CosSinFast 
{
	private static int lookupTableSize = 2 << 9;
	private static float[] mSin;
	private static float[] mCos;
	private static float mconst;
	public const float twoPi = 2.0f * Mathf.PI;

	public static void InitTab()
	{
		mCos = new float[lookupTableSize];
		mSin = new float[lookupTableSize];
		mconst = lookupTableSize / twoPi;
		float t = 0.0f;
		for (int i = 0; i < lookupTableSize; i++)
		{
			mSin[i] = Mathf.Sin(t);
			mCos[i] = Mathf.Cos(t);
			t += twoPi / lookupTableSize;
		}
	}
	public static float Sine(float radians)
	{
		radians = Mathf.Repeat(radians, twoPi);
		// Example: π times about 162.97 gives index 512; the clamp keeps an index that reaches
		// 1024 within the table.
		return mSin[Mathf.Clamp(Mathf.FloorToInt(radians * mconst),0,1023)];
	}
	public static float Cose(float radians)
	{
		radians = Mathf.Repeat(radians, twoPi);
		return mCos[Mathf.Clamp(Mathf.FloorToInt(radians * mconst),0,1023)];
	}
}
