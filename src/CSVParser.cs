using UnityEngine;

/// <summary>
/// Base of the settings tables: LoadFile reads the TextAsset of that name from Resources, skips
/// the header line and blank lines, and hands each row, split on commas, to Parse.
/// </summary>
public abstract class CSVParser
{
    public abstract void Load();

    public abstract void Parse(string[] inputData);

    protected void LoadFile(string fileName)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(fileName);
        string[] lines = textAsset.text.Split('\n');

        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length > 0)
            {
                Parse(line.Split(','));
            }
        }
    }
}
