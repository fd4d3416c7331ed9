using static Make;

/// <summary>GameScene: a level being played.</summary>
static class GameScene
{
    public static void build(Host _host)
    {
        frame("GameScene");
    }
}
