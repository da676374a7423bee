// The game's state is static (GameData, PlayerPrefs, the scene), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
