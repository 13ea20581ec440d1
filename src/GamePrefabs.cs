/*
 * Maps each item kind to a prefab GameObject taken from the fields, in three tables: regular
 * prefabs, super variants and ghosts. InitPrefabs builds all three tables together, either in
 * Awake or on the first lookup that finds them missing. The getters read the tables and log an
 * error, returning null, when a kind has no entry or its field is empty. The other public fields
 * (cell, selection, tutorial, particle and shader references) are read straight from the static
 * instance and take no part in the tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePrefabs : GamePrefabsAbstract
{
    /// <summary>
    /// Set in Awake, so it points at the last GamePrefabs to wake, and it stays null until one has.
    /// </summary>
    public static GamePrefabs instance;

    public Dictionary<ItemKind, GameObject> prefabs;
    public Dictionary<ItemKind, GameObject> superPrefabs;
    /// <summary>
    /// Ghost entries exist only for the growth chain from Grass to Castle plus Crystal and
    /// Chocolate.
    /// </summary>
    public Dictionary<ItemKind, GameObject> ghostPrefabs;

    public GameObject[] cellPrefabs;

    public GameObject selection, targetCell;

    public GameObject emptyPrefab, grassPrefab, bushPrefab, treePrefab, hutPrefab, housePrefab;
    public GameObject mansionPrefab, castlePrefab;
    public GameObject superBushPrefab, superTreePrefab, superHutPrefab, superHousePrefab, superMansionPrefab, superCastlePrefab;

    public GameObject bearPrefab, bearDiagonalPrefab, bearKnightPrefab, bearJumpingPrefab;

    public GameObject crystalPrefab;
    public GameObject platePrefab;
    public GameObject rockPrefab;

    public GameObject removalPrefab;

    public GameObject chocolatePrefab;
    public GameObject chocolateOozePrefab;

    public GameObject jellyPrefab;
    public GameObject jelly2Prefab;

    //additional prefabs
    public GameObject availablePrefab;

    //tutorial vis
    public GameObject tutorialFade, tutorialHighlight, tutorialFinger;

    public Shader itemShader;

    //ghost prefabs
    public GameObject CellBase;
    public GameObject grassGhost, bushGhost, treeGhost, hutGhost, houseGhost, mansionGhost, castleGhost, crystalGhost, chocolateGhost;

    public GameObject nextItemSpawnParticles;
    public GameObject flyToTargetParticles;

    public GameObject GetGhost(ItemKind kind)
    {
        // Only prefabs is tested, which covers ghostPrefabs as well because InitPrefabs always
        // creates all three dictionaries together. This lets a lookup made before Awake still find
        // filled tables.
        if (prefabs == null) InitPrefabs();
        GameObject g;
        // TryGetValue leaves g null on a miss, so a kind with no entry (for example Bear) and a
        // kind whose field is empty both log and return null.
        if (!ghostPrefabs.TryGetValue(kind, out g) || g == null)
        {
            Debug.LogError("No ghost prefab found for " + kind);
        }
        return g;
    }

    public GameObject GetPrefab(ItemKind kind, bool super = false)
    {
        if (prefabs == null) InitPrefabs();
        GameObject g;
        // The super table is used only when the caller asks for it and ItemKindHelper.CanBeSuper
        // accepts the kind. For example, GetPrefab(Tree, true) returns superTreePrefab if
        // CanBeSuper(Tree) is true, and treePrefab if it is false.
        if (ItemKindHelper.CanBeSuper(kind) && super)
        {
            if (!superPrefabs.TryGetValue(kind, out g) || g == null)
            {
                Debug.LogError("No super prefab found for " + kind);
            }
        }
        else if (!prefabs.TryGetValue(kind, out g) || g == null)
        {
            Debug.LogError("No prefab found for " + kind);
        }
        return g;
    }

    /// <summary>
    /// Resolves to the regular, non-super prefab for the kind; color and assert do not affect the
    /// result.
    /// </summary>
    public GameObject GetPrefab(ItemKind kind, ColorKind color, bool assert)
    {
        return GetPrefab(kind, false);
    }

    protected override void Awake()
    {
        // The static instance is assigned only after the base class has finished its own Awake.
        base.Awake();
        instance = this;
        InitPrefabs();
    }

    /// <summary>
    /// Replaces all three dictionaries each time it runs, so calling it again never hits duplicate
    /// keys in Add. A field left empty is still stored as a null value rather than skipped.
    /// </summary>
    private void InitPrefabs()
    {
        prefabs = new Dictionary<ItemKind, GameObject>();
        superPrefabs = new Dictionary<ItemKind, GameObject>();
        ghostPrefabs = new Dictionary<ItemKind, GameObject>();

        prefabs.Add(ItemKind.None, emptyPrefab);
        // ItemKind.Base resolves to CellBase, the same object kept under the ghost-prefab fields.
        prefabs.Add(ItemKind.Base, CellBase);

        prefabs.Add(ItemKind.Grass, grassPrefab);
        prefabs.Add(ItemKind.Bush, bushPrefab);
        prefabs.Add(ItemKind.Tree, treePrefab);
        prefabs.Add(ItemKind.Hut, hutPrefab);
        prefabs.Add(ItemKind.House, housePrefab);
        prefabs.Add(ItemKind.Mansion, mansionPrefab);
        prefabs.Add(ItemKind.Castle, castlePrefab);

        prefabs.Add(ItemKind.Bear, bearPrefab);
        prefabs.Add(ItemKind.DiagonalBear, bearDiagonalPrefab);
        prefabs.Add(ItemKind.KnightBear, bearKnightPrefab);
        prefabs.Add(ItemKind.JumpingBear, bearJumpingPrefab);

        prefabs.Add(ItemKind.Crystal, crystalPrefab);
        prefabs.Add(ItemKind.Plate, platePrefab);
        prefabs.Add(ItemKind.Rock, rockPrefab);

        prefabs.Add(ItemKind.Removal, removalPrefab);

        prefabs.Add(ItemKind.Chocolate, chocolatePrefab);
        prefabs.Add(ItemKind.ChocolateOoze, chocolateOozePrefab);

        prefabs.Add(ItemKind.Jelly, jellyPrefab);
        prefabs.Add(ItemKind.Jelly2, jelly2Prefab);

        // Only the six kinds from Bush to Castle have super variants; any other kind requested as
        // super logs an error if CanBeSuper lets it through.
        superPrefabs.Add(ItemKind.Bush, superBushPrefab);
        superPrefabs.Add(ItemKind.Tree, superTreePrefab);
        superPrefabs.Add(ItemKind.Hut, superHutPrefab);
        superPrefabs.Add(ItemKind.House, superHousePrefab);
        superPrefabs.Add(ItemKind.Mansion, superMansionPrefab);
        superPrefabs.Add(ItemKind.Castle, superCastlePrefab);

        ghostPrefabs.Add(ItemKind.Grass, grassGhost);
        ghostPrefabs.Add(ItemKind.Bush, bushGhost);
        ghostPrefabs.Add(ItemKind.Tree, treeGhost);
        ghostPrefabs.Add(ItemKind.Hut, hutGhost);
        ghostPrefabs.Add(ItemKind.House, houseGhost);
        ghostPrefabs.Add(ItemKind.Mansion, mansionGhost);
        ghostPrefabs.Add(ItemKind.Castle, castleGhost);
        ghostPrefabs.Add(ItemKind.Crystal, crystalGhost);
        ghostPrefabs.Add(ItemKind.Chocolate, chocolateGhost);
    }

}
