/*
 * Drives the play scene for the Game singleton. It builds one sprite object per maze tile,
 * overlays start, finish and treasure markers, and moves a player sprite along the game's
 * waypoints each frame. Start must run Initialize, SpawnGameObjects and ArrangeGameObjects in that
 * order: spawning needs the tiles array, parent and scale, and arranging adds renderers to the
 * spawned objects. The Game reports changes back through two callbacks: UpdateTile swaps a tile's
 * sprite and CollectedTreasure removes a treasure object. When a single-mode game stops running, a
 * score label shows for five seconds and then scene 1 loads.
 */
using Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector2 = Core.Vector2;

public class GameManager : MonoBehaviour
{
    #region fields

    /// <summary>
    /// Seconds that timer must reach before the player starts advancing; timer then stops growing,
    /// so from that point Update advances one waypoint every frame.
    /// </summary>
    public float CharacterDelay;

    private Dictionary<int, Sprite> currentSprites;
    private GameObject finish;

    private Dictionary<int, Sprite> floorSprites;
    private Game game;

    private Dictionary<int, Sprite> markedSprites;

    private GameObject parent;

    /// <summary>
    /// Pixels per world unit of the first floor sprite, rescaled in Initialize and used there to
    /// size the orthographic camera.
    /// </summary>
    private float pixelsToUnit;

    private GameObject player;

    /// <summary>
    /// Uniform local scale for tiles, overlays and the player; it equals 1 / sprite bounds width,
    /// so one floor sprite spans exactly one world unit, matching the one-unit grid spacing.
    /// </summary>
    private float scale;

    private GameObject start;

    /// <summary>
    /// Indexed [x, y] like Game.GetTile, so UpdateTile can find a tile's object from its Location.
    /// </summary>
    private GameObject[,] tiles;

    private float timer;

    private List<GameObject> treasures;

    /// <summary>
    /// Seconds spent on the score screen; any value above zero also makes OnGUI draw the score.
    /// </summary>
    private float scoreScreenTimer;

    /// <summary>
    /// Static, so it is shared by every GameManager and can be flipped through TogglePause; while
    /// it is true, Update returns at once.
    /// </summary>
    public static bool Pause { get; set; }

    #endregion fields

    #region methods

    private void Start()
    {
        Debugging.Log("GameManager started");

        game = Game.GetInstance();
        // Both handlers are registered before game.Start runs, so changes the game raises from
        // then on reach UpdateTile and CollectedTreasure.
        game.RegisterTileChangedCallback(UpdateTile);
        game.RegisterCollectedTreasureCallback(CollectedTreasure);

        Initialize();
        SpawnGameObjects();
        ArrangeGameObjects();

        GameMode mode = GameMode.SINGLE;
        GameObject gameModeObject = GameObject.Find("GameMode");

        // The mode comes from the tag of an object named GameMode: any tag other than Single gives
        // DOUBLE, and GameObject.Find returns null if no such object exists.
        if (gameModeObject.tag != "Single")
        {
            mode = GameMode.DOUBLE;
        }

        Destroy(gameModeObject);

        game.SetPlayerMovementSpeed(0.05f);
        game.Start(mode);
        // Called after game.Start so that the sprite appears at the location the started game
        // reports.
        ArrangePlayer();
        Debugging.SetPlayerSpeed();
    }

    private void Update()
    {
        if (Pause)
            return;
        
        if (game.Running)
        {
            // game.Finished bypasses the delay, so a finished game steps waypoints every frame.
            if (this.timer >= this.CharacterDelay || game.Finished)
            {
                game.MoveToNextWaypoint();
                Vector2d loc = game.GetPlayerLocation();
                // The double-precision location is cast to float, and z stays 0, nearer the camera
                // at z -1 than the tiles at z 1.
                player.transform.position = new Vector3((float)loc.X, (float)loc.Y);
            }
            else
            {
                this.timer += Time.deltaTime;
            }
        }
        else if (game.Mode == GameMode.SINGLE)
        {
            this.scoreScreenTimer += Time.deltaTime;

            // After five seconds on the score screen, the scene with build index 1 is loaded.
            if (this.scoreScreenTimer >= 5)
            {
                Debugging.Log("returning to menu");
                Application.LoadLevel(1);
            }
        }
        else
        {
            // In DOUBLE mode a stopped game is continued straight away, with no score screen.
            game.ContinueLevel();
        }
    }

    // Zeichnet Buttons, die über das UI Element gelegt werden.
    void OnGUI()
    {
        // Unsere gesamte GUI zeichnen.
        GUI.BeginGroup(new Rect(0, 0, Screen.width, Screen.height));
        // True only after a SINGLE-mode game has stopped, because Initialize zeroes the timer and
        // only that branch of Update raises it.
        if (this.scoreScreenTimer > 0)
        {
            // Ergebnis anzeigen
            GUI.Label(new Rect(Screen.width / 2 - 50, Screen.height / 2 - 12.5f, 100, 25), "Score: " + game.GetCurrentLevelScore());
        }

        // Drawn on every GUI pass, even while paused; a click calls ActivateUpgrade.
        if (GUI.Button(new Rect(100, 100, 50, 50), "Cooldown"))
        {
            game.ActivateUpgrade();
        }
        GUI.EndGroup();

    }

    private void OnDestroy()
    {
        // Scene objects are destroyed first, then null is passed to both registration methods in
        // place of this manager's handlers.
        Reset();

        game.RegisterCollectedTreasureCallback(null);
        game.RegisterTileChangedCallback(null);
    }

    private void Reset()
    {
        int maxi = tiles.GetLength(0);
        int maxj = tiles.GetLength(1);

        for (int i = 0; i < maxi; i++)
            for (int j = 0; j < maxj; j++)
            {
                Destroy(tiles[i, j]);
            }

        // Replaced by an empty array, so a second Reset loops over nothing.
        tiles = new GameObject[0, 0];

        foreach (GameObject treasure in treasures)
        {
            Destroy(treasure);
        }

        treasures = new List<GameObject>();

        Destroy(player);
        Destroy(start);
        Destroy(finish);

        timer = 0;
    }

    private void Initialize()
    {
        Vector2 size = game.GetSize();
        treasures = new List<GameObject>();
        tiles = new GameObject[size.X, size.Y];

        // An object named Data with a Data component must exist in the scene, or this line throws.
        Data data = GameObject.Find("Data").GetComponent<Data>();
        this.floorSprites = data.FloorSprites;
        this.currentSprites = data.CurrentSprites;
        this.markedSprites = data.MarkedSprites;

        Sprite sprite = floorSprites.First().Value;
        pixelsToUnit = sprite.rect.width / sprite.bounds.size.x;

        // Worked example: a 64-pixel-wide sprite at 100 pixels per unit has bounds 0.64, so
        // pixelsToUnit is 100, scale is 1.5625, and pixelsToUnit becomes 156.25.
        scale = pixelsToUnit / sprite.rect.width;
        pixelsToUnit *= scale;

        // Integer halves of the grid size minus half a tile; for 10 columns x is 4.5, midway
        // between tile centres 0 and 9.
        Camera.main.transform.position = new Vector3(size.X / 2 - 0.5f, size.Y / 2 - 0.5f, -1);
        // Equals Screen.height / (4 * pixelsToUnit); a 1000-pixel-high screen with pixelsToUnit
        // 156.25 gives 1.6.
        float camSize = (Screen.height / 2.0f) * (1.0f / (2.0f * pixelsToUnit));
        Camera.main.orthographicSize = camSize;

        this.parent = new GameObject();
        this.parent.name = "Tiles";

        Pause = false;
        scoreScreenTimer = 0;
    }

    private void SpawnGameObjects()
    {
        Vector2 size = game.GetSize();

        // Tiles sit at their grid coordinates with z 1, behind overlays at 0.5; sprites are
        // attached later, in ArrangeGameObjects.
        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                Tile tile = game.GetTile(i, j);

                GameObject tileObject = new GameObject();

                tileObject.transform.position = new Vector3(i, j, 1);
                tileObject.transform.localScale = new Vector3(scale, scale, scale);
                tileObject.transform.parent = parent.transform;
                tileObject.name = string.Format("{0}", tile.Location);

                tiles[i, j] = tileObject;
            }
        }
    }

    private void ArrangeGameObjects()
    {
        Vector2 size = game.GetSize();

        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                Tile tile = game.GetTile(i, j);
                GameObject tileObject = tiles[i, j];

                Direction directions = tile.Directions;

                // Both sprite and rotation come from the tile's open directions: GetSprite picks
                // the shape and GetRotation turns it.
                int rotation = GetRotation(directions);
                Sprite sprite = GetSprite(directions, tile.Flag);

                SpriteRenderer spriteRenderer = tileObject.AddComponent<SpriteRenderer>();
                if (sprite != null && spriteRenderer != null)
                {
                    spriteRenderer.sprite = sprite;
                }

                // Non-normal tiles get a second object named after their type, at z 0.5 between
                // the tile and the player.
                if (tile.Type != TileType.NORMAL)
                {
                    GameObject o = new GameObject(tile.Type.ToString());
                    o.transform.position = new Vector3(i, j, 0.5f);

                    // Local copy shadows the field, so halving it for small treasures leaves the
                    // field unchanged.
                    float scale = this.scale;

                    if (tile.Type == TileType.TREASURE_SMALL)
                    {
                        scale *= 0.5f;
                    }

                    o.transform.localScale = new Vector3(scale, scale, scale);

                    spriteRenderer = o.AddComponent<SpriteRenderer>();
                    string file = string.Empty;

                    switch (tile.Type)
                    {
                        case TileType.START:
                            file = "start_finish";
                            // Start and finish markers sit one tile outside their tile, to its
                            // left and right, back at z 1; the start copy is turned 180 degrees so
                            // the shared sprite faces the other way.
                            o.transform.position = new Vector3(i - 1, j, 1);
                            o.transform.Rotate(Vector3.back, 180);
                            start = o;
                            break;

                        case TileType.FINISH:
                            file = "start_finish";
                            o.transform.position = new Vector3(i + 1, j, 1);
                            finish = o;
                            break;

                        case TileType.TREASURE_SMALL:
                        case TileType.TREASURE_BIG:
                            // Resource name is the lower-cased enum name, e.g. TREASURE_BIG loads
                            // treasure_big; listing the object lets CollectedTreasure destroy it
                            // later.
                            file = tile.Type.ToString().ToLower();
                            this.treasures.Add(o);
                            break;
                    }

                    spriteRenderer.sprite = Resources.Load<Sprite>(file);
                }

                tileObject.transform.Rotate(Vector3.back, rotation);
            }
        }
    }

    private void ArrangePlayer()
    {
        player = new GameObject("Player");
        player.transform.position = new Vector3((float)game.GetPlayerLocation().X, (float)game.GetPlayerLocation().Y);
        player.transform.localScale = new Vector3(scale, scale, scale);

        SpriteRenderer spriteRenderer = player.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = Resources.Load<Sprite>("char_front");
    }

    private int GetRotation(Direction directions)
    {
        // Three-direction checks come first because a T-junction also passes the two-direction
        // tests below; e.g. LEFT|RIGHT|UP stops at -90, not at LEFT|RIGHT's 90. A tile open only
        // DOWN, or open nowhere, keeps 0.
        int rotation = 0;

        if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.RIGHT) && directions.HasFlag(Direction.UP))
            rotation = -90;
        else
            if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.DOWN) && directions.HasFlag(Direction.UP))
                rotation = 180;
        else
            if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.RIGHT) && directions.HasFlag(Direction.DOWN))
                rotation = 90;
        else
            if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.RIGHT))
                rotation = 90;
        else
            if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.DOWN))
                rotation = 90;
        else
            if (directions.HasFlag(Direction.LEFT) && directions.HasFlag(Direction.UP))
                rotation = 180;
        else
            if (directions.HasFlag(Direction.RIGHT) && directions.HasFlag(Direction.DOWN))
                rotation = 0;
        else
            if (directions.HasFlag(Direction.RIGHT) && directions.HasFlag(Direction.UP))
                rotation = -90;
        else
            if (directions.HasFlag(Direction.LEFT))
                rotation = 90;
        else
            if (directions.HasFlag(Direction.RIGHT))
                rotation = -90;
        else
            if (directions.HasFlag(Direction.UP))
                rotation = 180;

        return rotation;
    }

    // Bestimme SpriteIndex
    //  Bsp.: es gibt L, u. sind noch an boundX/boundY -> 5 (vierstellige Sprites)
    //  Bsp.: L-Stueck untwegs
    private Sprite GetSprite(Direction directions, TileFlag flag)
    {
        // Key is the number Count() gives; a two-way tile whose directions are not opposite (a
        // corner) uses key 5 instead, so straight pieces keep key 2.
        int current = directions.Count();
        if (current == 2 && !directions.Opposites())
            current = 5;

        Dictionary<int, Sprite> sprites;
        // OBSTACLE reuses the marked sprites, and any flag not listed falls back to the floor
        // sprites.
        switch (flag)
        {
            case TileFlag.UNSET:
                sprites = floorSprites;
                break;
            case TileFlag.MARKED:
                sprites = markedSprites;
                break;
            case TileFlag.CURRENT:
                sprites = currentSprites;
                break;
            case TileFlag.OBSTACLE:
                sprites = markedSprites;
                break;
            default:
                sprites = floorSprites;
                break;
        }

        // Throws KeyNotFoundException if the chosen dictionary has no entry for the key.
        return sprites[current];
    }

    private void CollectedTreasure(Vector2 location, TreasureType type)
    {
        // Matches by exact float equality with the integer location, which holds because treasures
        // were placed at whole coordinates (i, j).
        GameObject treasure = treasures.FirstOrDefault(t => t.transform.position.x == location.X && t.transform.position.y == location.Y);
        treasures.Remove(treasure);
        Destroy(treasure);
    }

    private void UpdateTile(Tile tile)
    {
        Vector2 location = tile.Location;

        // Relies on the SpriteRenderer that ArrangeGameObjects added to this tile object.
        SpriteRenderer spriteRenderer = tiles[location.X, location.Y].GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = GetSprite(tile.Directions, tile.Flag);
    }

    public static void TogglePause()
    {
        Pause = !Pause;
    }

    #endregion methods
}
