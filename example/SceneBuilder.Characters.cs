using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The eight character prefabs, each a layer-14 root with its colliders: the default city
    /// monster, the UFO (cow mode), knight and mimic (fantasy), death and skelaton (pumpkin mode),
    /// jawz and gran.
    /// </summary>
    static PlayerController[] BuildCharacters()
    {
        PlayerController ufo = Character("ufo", "UFO", PlayerController.Rarity.RARE, "UFO Steals Cows", "Farmers Look To The Sky",
            "Aliens abduct {0} cows", "{0} cows beamed up overnight");
        ufo.CanSpawnCows = true;
        UFOController saucer = Make<UFOController>("UFO", ufo.transform);
        saucer.tilter = Make("Tilter", saucer.transform);
        saucer.saucer = Make("Saucer", saucer.tilter.transform);
        saucer.beam = Make("Beam", saucer.transform);
        saucer.physicsBody = saucer.gameObject.AddComponent<Rigidbody>();
        saucer.physicsBody.useGravity = false;

        PlayerController knight = Character("knight", "Knight", PlayerController.Rarity.RARE, "Knight Storms The Realm", "Castle Walls Fall",
            "Knight wrecks ${0} of the kingdom", "Royal repairs cost ${0}");
        knight.environment = PlayerController.Environment.FANTASY;
        PlayerController mimic = Character("mimic", "Mimic", PlayerController.Rarity.EPIC, "Chest Bites Back", "Mimic Runs Amok",
            "Mimic swallows ${0} of the realm", "Treasure hunt costs ${0}");
        mimic.environment = PlayerController.Environment.FANTASY;
        PlayerController death = Character("death", "Death", PlayerController.Rarity.EPIC, "Death Takes A Stroll", "Reaper Reaps The City",
            "Death leaves ${0} of damage", "Grim toll hits ${0}");
        death.CanSpawnPumpkins = true;
        PlayerController skelaton = Character("skelaton", "Skelaton", PlayerController.Rarity.RARE, "Bones Rattle Downtown", "Skeleton Crew Strikes",
            "Skeleton smashes ${0} of the city", "Spooky spree costs ${0}");
        skelaton.CanSpawnPumpkins = true;

        return new PlayerController[]
        {
            Character("unlockeddefault", "Monster", PlayerController.Rarity.COMMON, "Monster Attacks City", "Giant Beast Rampages",
                "Monster causes ${0} of damage", "Damage bill tops ${0}"),
            ufo, knight, mimic, death, skelaton,
            Character("jawz", "Jawz", PlayerController.Rarity.LEGENDARY, "Shark On Land", "Shark Walks The Streets",
                "Shark chomps ${0} of the city", "Bite marks cost ${0}"),
            Character("gran", "Gran", PlayerController.Rarity.LEGENDARY, "Gran Goes Wild", "Gran Wants Quiet",
                "Gran flattens ${0} of the town", "Nobody crosses Gran: ${0}"),
        };
    }

    static PlayerController Character(string id, string name, PlayerController.Rarity rarity, string headline1, string headline2, string tagline1, string tagline2)
    {
        PlayerController character = MakePrefab<PlayerController>(name);
        character.gameObject.layer = GameData.PlayerLayer;
        character.gameObject.AddComponent<SphereCollider>().radius = 3;
        // The giant's body rises from the top of that sphere to above the height where helicopters
        // fly, so a helicopter can be smashed; its footprint lies inside the sphere's.
        AddBox(character.gameObject, new Vector3(3, 20, 3), GameData.PlayerLayer, true).center = new Vector3(0, 13, 0);
        character.unlockReferenceName = id;
        character.purchaseReferenceName = "com.game." + (id == "unlockeddefault" ? "default" : id);
        character.spriteicon = new Sprite();
        character.headlines = new string[] { headline1, headline2 };
        character.taglines = new string[] { tagline1, tagline2 };
        character.rarity = rarity;
        return character;
    }

    /// <summary>
    /// The game controller; the camera is hung under a rig that the controller moves with the
    /// player.
    /// </summary>
    static GameController BuildGameController(PlayerController[] characters, WorldCityManager city, FantasyWorldManager fantasy, Camera camera)
    {
        GameController gameController = Make<GameController>("GameController");
        gameController.characters = characters;
        gameController.cityWorld = city;
        gameController.fantasyWorld = fantasy;
        gameController.gameCamera = camera;
        camera.transform.parent = Make("Camera Rig").transform;
        return gameController;
    }
}
