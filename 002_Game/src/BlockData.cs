/*
 * Holds one block's JSON-mapped fields and turns its list of image file names into Resources
 * assets, chosen by index or at random. Both loaders strip everything after the first dot of the
 * stored name.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class BlockData {
    
    
    public static readonly BlockData Empty = new BlockData {
        Id = 0,
    };
    public int Id;
    public string Name;
    public BlockCategoryType Category;
    public BlockSizeType Size;
    public bool IsVIP;
    public bool IsDecoration;

    [JsonProperty(PropertyName = "ImageFileNames")] 
    public List<string> ImageFileNamesJSON;

    /// <summary>
    /// Random.Range with ints excludes the upper bound. With an empty list it returns 0, which
    /// GetSpriteAt treats as out of range and answers null.
    /// </summary>
    public Sprite GetRandomSprite()
    {
        return GetSpriteAt(Random.Range(0, ImageFileNamesJSON.Count));
    }
    
    public Texture2D GetRandomTexture()
    {
        return GetTextureAt(Random.Range(0, ImageFileNamesJSON.Count));
    }
    
    public Texture2D GetTextureAt(int index)
    {
        if (index >= ImageFileNamesJSON.Count)
            return null;
        
        string fileName = ImageFileNamesJSON[index].Split('.')[0];
        string[] folderAndFileName = fileName.Split('/');
        string folderName = folderAndFileName[1];
        string fileNameExtracted = $"Tiles/{fileName}";
        return Resources.Load<Texture2D>(fileName);
    }
    
    public Sprite GetSpriteAt(int index)
    {
        if (index >= ImageFileNamesJSON.Count)
            return null;
        
        // The entry "a/b.png" becomes "a/b", its second segment "b" is taken, and "Tiles/b" is
        // loaded; the entry needs a '/' for index 1 to exist.
        string fileName = ImageFileNamesJSON[index].Split('.')[0];
        string[] folderAndFileName = fileName.Split('/');
        string folderName = folderAndFileName[1];
        string fileNameExtracted = $"Tiles/{folderName.TrimStart()}";
        return Resources.Load<Sprite>(fileNameExtracted);
    }
}
