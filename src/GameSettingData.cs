/*
 * Holds one settings row: the first field is the heart interval, the second the ad count, and each
 * later field a stage cost parsed as an integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSettingData
{
    public  string HeartTime { get; private set; }
    public string AdTime { get; private set; }

    public List<int> stageCost = new List<int>();

    public GameSettingData(string[] intputData)
    {
        HeartTime = intputData[0];
        AdTime = intputData[1];

        for (int i = 2; i < intputData.Length; i++)
        {
            stageCost.Add(int.Parse(intputData[i]));
        }

    }

}
