/*
 * Serializable record of one level result: owner id, level, result, stars, whether higher is
 * better, and an optional completion callback. A value of -1 marks an unset number.
 */
using UnityEngine;

[System.Serializable]
public class ResultData
{
	public OperationCompletedDelegate completed;
	public int levelId = -1;
	public float result = -1;
	public int stars = -1;
	public string fbid = string.Empty;
	public bool moreBetter = true;

	public ResultData()
	{
	}

	/// <summary>
	/// Copies every argument into a fresh instance. moreBetter defaults to true.
	/// </summary>
	public static ResultData ResultDataFrom(string fbid, int levelid, float result, int stars, bool moreBetter = true, OperationCompletedDelegate completed = null)
	{
		ResultData data = new ResultData();
		data.fbid = fbid;
		data.levelId = levelid;
		data.result = result;
		data.stars = stars;
		data.moreBetter = moreBetter;
		data.completed = completed;
		return data;
	}

	public static void printResultData(ResultData data)
	{
		Debug.Log("["+data.fbid+"] Level"+data.levelId+": "+data.result+" / "+data.stars);
	}
}
