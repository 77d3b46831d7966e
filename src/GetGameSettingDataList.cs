/*
 * Loads the named settings CSV through CSVParser. Each call to Parse logs its fields and appends
 * one GameSettingData; GameManager reads only the first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetGameSettingDataList : CSVParser
{
    public List<GameSettingData> dataList = new List<GameSettingData>();

    private string _baseFileName;

    public GetGameSettingDataList(string fileName)
    {
        _baseFileName = fileName;
    }

    public override void Load()
    {
        LoadFile(_baseFileName);
    }

    public override void Parse(string[] inputData)
    {
        for (int i = 0; i < inputData.Length; i++)
        {
            Debug.Log(inputData[i]);
        }

        dataList.Add(new GameSettingData(inputData));
    }
}
