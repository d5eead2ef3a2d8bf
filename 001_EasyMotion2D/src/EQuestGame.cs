/// <summary>
/// Quest minigame kinds; hidden_object and memory share 2026, so they compare equal.
/// </summary>
public enum EQuestGame
{
    invalid = 0,

    none = 1,

    jigsaw_swap = 2024,
    jigsaw_shuffle = 2025,
    hidden_object = 2026,
    memory = 2026,
}
