/*
 * Bootstraps the game from the first scene. It reads the level and upgrade descriptions from text
 * resources, creates a persistent debugging object, and initializes the Core.Game singleton with a
 * save file under Application.persistentDataPath. It then sorts the tile sprites into three
 * lookups by tile shape, hands them to a persistent Data object, and loads scene 1.
 * LoadTileSprites must run before the Data object is set up, because Data receives the
 * dictionaries it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Core;

public class Initializer : MonoBehaviour
{
    public Dictionary<int, Sprite> CurrentSprites;

    public GameObject DataObject;

    public GameObject Debugging;

    public Dictionary<int, Sprite> FloorSprites;

    public Dictionary<int, Sprite> MarkedSprites;

    string levelOverviewPath;

    string saveGamePath;

    string upgradeOverviewPath;

    void Start()
    {
        levelOverviewPath = "levelOverview";

        upgradeOverviewPath = "upgradeOverview";

        saveGamePath = Application.persistentDataPath + "/settings.bin";

        var levelOverview = Resources.Load<TextAsset>(levelOverviewPath).text;

        var upgradeOverview = Resources.Load<TextAsset>(upgradeOverviewPath).text;

        // The field holding the prefab is overwritten with the clone, so every later use of
        // this.Debugging refers to the live instance that survives scene loads.
        this.Debugging = Instantiate(this.Debugging) as GameObject;
        this.Debugging.name = "debugging";
        this.Debugging.GetComponent<Debugging>().Register();
        DontDestroyOnLoad(this.Debugging);

        global::Debugging.Log(upgradeOverview);


        Log(saveGamePath);
        var game = Core.Game.GetInstance();

        game.Initialize(saveGamePath, levelOverview, upgradeOverview);

        LoadTileSprites();

        this.DataObject = Instantiate(this.DataObject) as GameObject;
        this.DataObject.name = "Data";
        DontDestroyOnLoad(this.DataObject);

        var data = this.DataObject.GetComponent<Data>();
        data.FloorSprites = this.FloorSprites;
        data.CurrentSprites = this.CurrentSprites;
        data.MarkedSprites = this.MarkedSprites;

        Application.LoadLevel(1);
    }

    void Log(string message)
    {
        global::Debugging.Log(message);
    }

    void LoadTileSprites()
    {
        this.FloorSprites = new Dictionary<int, Sprite>();
        this.CurrentSprites = new Dictionary<int, Sprite>();
        this.MarkedSprites = new Dictionary<int, Sprite>();
        // Sprites are read in consecutive groups of four: offset 0 is the marked sprite, 1 the
        // current sprite, 3 the floor sprite, and offset 2 is not used. A leftover that is not a
        // full group is dropped, e.g. 10 sprites give 2 groups.
        var sprites = Resources.LoadAll<Sprite>("Tiles");
        var count = 4;
        for (var i = 0; i < (sprites.Length / count); i++)
        {
            var index = 0;
            // The plain "corner" test comes last because "2corner" and "4corner" also contain it.
            // A name matching none of the tests gets index 0, and two groups with the same index
            // make Dictionary.Add throw.
            if (sprites[i * count].name.Contains("deadend"))
                index = 1;
            else if (sprites[i * count].name.Contains("2side"))
                index = 2;
            else if (sprites[i * count].name.Contains("2corner"))
                index = 3;
            else if (sprites[i * count].name.Contains("4corner"))
                index = 4;
            else if (sprites[i * count].name.Contains("corner"))
                index = 5;
            this.MarkedSprites.Add(index, sprites[i * count]);
            this.CurrentSprites.Add(index, sprites[i * count + 1]);
            this.FloorSprites.Add(index, sprites[i * count + 3]);
        }
    }
}
