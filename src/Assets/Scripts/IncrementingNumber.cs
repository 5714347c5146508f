using UnityEngine;

public struct IncrementingNumber
{
	private int Pos;
	private int min;
	private int max;
	
	public int Direction;
	
	/// <summary>
	/// Arguments take max before min.
	/// </summary>
	public IncrementingNumber(int start, int max, int min, int direction)
	{
		Pos = start;
		this.min = min;
		this.max = max;
		Direction = direction;
	}
	
	public int Min
	{
		get
		{
			return min;
		}
	}
	
	public int Max
	{
		get
		{
			return max;
		}
	}
	
	// Each read steps by Direction, snapping to the nearer bound when it would leave the range
	public int Position
	{
		get
		{
			if(Pos + Direction < Max && Pos + Direction > Min)
			{
				Pos += Direction;
			}
			else
			{
				// Ties snap to Max; e.g. min 0, max 10, at 9 stepping +1 gives 10 and stays there.
				Pos = Max - Pos <= Pos - Min ? Max : Min;
			}
			return Pos;
		}
		set
		{
			// Setting clamps into range without stepping.
			Pos = value;
			
			if(Pos > max)
			{
				Pos = max;
			}
			if(Pos < min)
			{
				Pos = min;
			}
		}
	}
}
