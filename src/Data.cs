/*
 * Turns rows of text fields into game settings and shop entries. IngameData reads one row by
 * position into tuning values for background scrolling, obstacle spawning, medal thresholds and
 * jumping, and ShopData pairs an item name with its price text. GetIngameDataList and
 * GetShopDataList extend CSVParser: Load hands their stored file name to LoadFile, and each Parse
 * call logs the row's fields and appends one converted entry to the public dataList, which starts
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameData
{
    /// <summary>
    /// Fields are read strictly by position, 0 through 19, so the column order of the row must
    /// match the assignment order below. A row with fewer than 20 fields throws
    /// IndexOutOfRangeException, a non-numeric field throws FormatException, and any fields past
    /// the twentieth are ignored.
    /// </summary>
    public IngameData(string[] inputdata)
    {
        int index = 0;
        // float.Parse follows the current culture, so a value such as 1.5 depends on the device's
        // decimal separator.
        SkySpeed = float.Parse(inputdata[index++]);
        CloudSpeed = float.Parse(inputdata[index++]);
        MountainSpeed = float.Parse(inputdata[index++]);
        GroundSpeed = float.Parse(inputdata[index++]);
        SpawnDelay = float.Parse(inputdata[index++]);
        RandomSpawnRange = float.Parse(inputdata[index++]);
        RandomTopDownRangeMAX = float.Parse(inputdata[index++]);
        RandomTopDownRangeMIN = float.Parse(inputdata[index++]);
        // Columns 8 through 13 and 18 go through int.Parse, so a fractional value such as 2.5 in
        // any of them fails to parse.
        MountainLoop = int.Parse(inputdata[index++]);
        NoMedal = int.Parse(inputdata[index++]);
        IronMedal = int.Parse(inputdata[index++]);
        copperMedal = int.Parse(inputdata[index++]);
        SilverMedal = int.Parse(inputdata[index++]);
        GoldMedal = int.Parse(inputdata[index++]);

        JumpPower = float.Parse(inputdata[index++]);
        Gravity = float.Parse(inputdata[index++]);
        JumpAngle = float.Parse(inputdata[index++]);
        DownAngle = float.Parse(inputdata[index++]);
        invincibilityTime = int.Parse(inputdata[index++]);
        AnimationSpeed = float.Parse(inputdata[index++]);

        
    }
    //배경 
    public float SkySpeed { get; private set; }
    public float CloudSpeed { get; private set; }
    public float MountainSpeed { get; private set; }
    public float GroundSpeed { get; private set; }
    //장애물 생성 속도 조절 
    public float SpawnDelay { get; private set; }
    public float RandomSpawnRange { get; private set; }
    public float RandomTopDownRangeMAX { get; private set; }
    public float RandomTopDownRangeMIN { get; private set; }
    public int MountainLoop { get; private set; }
    //inGame 재화 메달 조절
    public int NoMedal { get; private set; }
    public int IronMedal { get; private set; }
    public int copperMedal { get; private set; }
    public int SilverMedal { get; private set; }
    public int GoldMedal { get; private set; }

    //점프 
    public float JumpPower { get; private set; }
    public float Gravity { get; private set; }
    public float JumpAngle { get; private set; }
    public float DownAngle { get; private set; }
    public int invincibilityTime { get; private set; }
    public float AnimationSpeed { get; private set; }
}
public class ShopData
{
    public ShopData(string itemName, string itemPrice)
    {
        ItemName = itemName;
        ItemPrice = itemPrice;
    }
    public string ItemName { get; private set; }
    /// <summary>
    /// The price is kept as the raw column text, with no numeric check.
    /// </summary>
    public string ItemPrice { get; private set; }
}

public class GetIngameDataList : CSVParser
{
    private string _baseFileName;
    private int count;
    public List<IngameData> dataList = new List<IngameData>();

    public GetIngameDataList(string fileName)
    {
        _baseFileName = fileName;
        Debug.Log(_baseFileName);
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
        // Each call adds exactly one entry, so the list grows by one per row handed to Parse.
        dataList.Add(new IngameData(inputData));
    }
}

public class GetShopDataList : CSVParser
{
    private string _baseFileName;
    private int count;
    public List<ShopData> dataList = new List<ShopData>();

    public GetShopDataList(string fileName)
    {
        _baseFileName = fileName;
        Debug.Log(_baseFileName);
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
        // Only the first two fields are used; a row with fewer than two throws
        // IndexOutOfRangeException.
        dataList.Add(new ShopData(inputData[0], inputData[1]));
    }
}
