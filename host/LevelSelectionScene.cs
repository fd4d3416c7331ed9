using static Make;

/// <summary>LevelSelectionScene: the regions' level buttons.</summary>
static class LevelSelectionScene
{
    public static void build(Host _host)
    {
        frame("LevelSelectionScene");
    }
}
