// Stand-in for the game's classes that Plugin.cs patches: the game itself is not rebuilt.
public class Player
{
    public string SteamName;
    public int Health = 100;
}

public static class Server
{
    public static void HitPlayer(Player player, int damage) => player.Health -= damage;
}

public class Explosive
{
    public Player[] InBlast;

    public void ServerExplode()
    {
        foreach (var player in InBlast) Server.HitPlayer(player, 50);
    }
}

public class BowheadWhale
{
    public Player[] InBlast;

    public void OnLanded()
    {
        foreach (var player in InBlast) Server.HitPlayer(player, 30);
    }
}
