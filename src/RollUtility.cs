/*
 * Weighted random selection helpers and a percentage hit test, all using Unity's random generator.
 */
using UnityEngine;

[System.Serializable]
public class RollData
{
	public string _value;
	public int _weight;//用于存储权重
	public int _count;
}


public class RollUtility {
	/// <summary>
	/// Gets the result of the roll base on their weight 返回roll点结果.
	/// </summary>
	/// <returns>The roll result.</returns>
	/// <param name="dataList">Data list.</param>
	public static RollData GetRollResult(RollData [] dataList)
	{
		if (dataList ==null || dataList.Length == 0 )
		{
			return null;
		}
		RollData result = null;
		int totalWeight = 0;
		foreach (RollData tmpData in dataList)
		{
			totalWeight += tmpData._weight;
		}
		// Draws from 1 to totalWeight inclusive and returns the first entry whose running sum
		// reaches the draw. With weights 3 and 1, draws 1 to 3 pick the first entry and 4 picks
		// the second.
		int randomResult= Random.Range(1,totalWeight + 1);
		int randomTmp = 0;
		foreach (RollData tmpData in dataList)
		{
			randomTmp += tmpData._weight;
			if (randomTmp >= randomResult)
			{
				result = tmpData;
				break;
			}
		}
		return result;
	}


	/// <summary>
	/// Makes the same weighted pick over raw weights but returns the chosen index; a one-element
	/// array returns 0 without rolling.
	/// </summary>
	public static int GetRollResult(int[] rollList)
	{
		if (rollList.Length ==1)
		{
			return 0;
		}
		int weightCount = 0;
		foreach (int i in rollList)
		{
			weightCount += i;
		}
		
		int r = Random.Range(1,weightCount + 1);
		int w = 0;
		int end;
		
		end = rollList.Length;
		int j;
		for(j=0; j<end; j++)
		{
			w += rollList[j];
			if(w >= r) {
				break;
			}
		}
		return j;
	}
	
	//小于hitRate则命中 1为100% 依次类推
	public static bool IsHit(float hitRate)
	{
		bool isHit = false;
		
		// The rate is scaled to ten-thousandths and compared with a draw from 1 to 9999, since the
		// integer max is excluded. A rate of 1.0 gives 10000 and always hits; 0.5 gives 5000 and
		// hits for draws up to 5000.
		int hitValue = (int)(hitRate * 10000);
		int myRate = UnityEngine.Random.Range(1, 10000);
		if (myRate <= hitValue) {
			isHit = true;
		}
		
		return isHit;
	}
}
