// Does the host's part: loads the plug-in as BepInEx and Unity do, then resolves hits as the lobby host.
using System.Reflection;
using NoDynamitePlayerDamage;

typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Plugin(), null);
var players = args.Select(name => new Player { SteamName = name }).ToArray();

void Show(string step)
{
    foreach (var player in players) Console.WriteLine(step + ": " + player.SteamName + " has " + player.Health + " health");
}

new Explosive { InBlast = players }.ServerExplode();
Show("After the dynamite");
new BowheadWhale { InBlast = players }.OnLanded();
Show("After the whale landing");
foreach (var player in players) Server.HitPlayer(player, 10);
Show("After a plain hit");
