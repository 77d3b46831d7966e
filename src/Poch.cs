using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One character: its name, the animation sprites and the shop icon.
/// </summary>
public class Poch
{
    public string pochName;
    public List<Sprite> sprites;
    public Sprite itemIcon;

    public Poch(string name, List<Sprite> sprites, Sprite icon, Sprite lastSprite)
    {
        pochName = name;
        this.sprites = sprites;
        itemIcon = icon;
    }
}
