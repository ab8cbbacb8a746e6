/*
 * Loads the plug-in once through its private Awake, as Program does, then drives the stub game
 * classes and checks players' health and the captured console log to see which hits the patches
 * skip. The static constructor runs before any test, so every test sees what Awake bound. xUnit
 * builds a fresh instance per test, giving fresh players at 100 health, and calls Dispose
 * afterwards.
 */
using System.Reflection;
using NoDynamitePlayerDamage;
using Xunit;

// One class: the plug-in's state is static. Each test starts from the settings Awake bound.
public class PluginTests : IDisposable
{
    private static readonly StringWriter Output = new();
    private static readonly (bool, bool, bool) Bound;
    private readonly Player _pike = new() { SteamName = "Pike" };
    private readonly Player _carp = new() { SteamName = "Carp" };

    static PluginTests()
    {
        // Redirected before Awake so its loaded line lands in Output, which is never cleared, so
        // Contains checks also see earlier tests' lines.
        Console.SetOut(Output);
        typeof(Plugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Plugin(), null);
        Bound = (Plugin.BlockDynamite.Value, Plugin.BlockWhale.Value, Plugin.Verbose.Value);
    }

    public void Dispose()
    {
        (Plugin.BlockDynamite.Value, Plugin.BlockWhale.Value, Plugin.Verbose.Value) = Bound;
    }

    [Fact]
    public void Load_LogsLoadedLine()
    {
        Assert.Contains("No Dynamite Player Damage 1.0.0 loaded. Dynamite player damage suppression is ON", Output.ToString());
    }

    [Fact]
    public void Dynamite_HitsSkippedWhileBlocked_LandWhenTurnedOff()
    {
        new Explosive { InBlast = [_pike, _carp] }.ServerExplode();
        // Both 50-point dynamite hits are skipped while the plain 10 lands: Pike 100 - 10 = 90,
        // Carp untouched.
        Server.HitPlayer(_pike, 10);
        Assert.Equal(90, _pike.Health);
        Assert.Equal(100, _carp.Health);

        Plugin.BlockDynamite.Value = false;
        new Explosive { InBlast = [_carp] }.ServerExplode();
        Assert.Equal(50, _carp.Health);
    }

    [Fact]
    public void WhaleLanding_HitsLandByDefault_SkippedWhenBlocked()
    {
        new BowheadWhale { InBlast = [_pike] }.OnLanded();
        Assert.Equal(70, _pike.Health);

        Plugin.BlockWhale.Value = true;
        new BowheadWhale { InBlast = [_pike] }.OnLanded();
        Server.HitPlayer(_pike, 10);
        // The whale hit is skipped while the plain hit lands: 70 - 10 = 60.
        Assert.Equal(60, _pike.Health);
    }

    [Fact]
    public void LogBlockedHits_LogsEachSkippedHit_NullPlayerNamed()
    {
        Plugin.Verbose.Value = true;
        new Explosive { InBlast = [_pike, null] }.ServerExplode();
        Assert.Contains("Suppressed 50 explosion damage to Pike", Output.ToString());
        Assert.Contains("Suppressed 50 explosion damage to <null>", Output.ToString());
    }

    [Fact]
    public void ExplosionThatThrows_LeavesLaterHitsUnblocked()
    {
        Plugin.BlockDynamite.Value = false;
        // The stub throws when it reads the null player's Health inside the hit; the plain hit
        // below must still land, 100 - 10 = 90.
        Assert.Throws<NullReferenceException>(() => new Explosive { InBlast = [null] }.ServerExplode());

        Plugin.BlockDynamite.Value = true;
        Server.HitPlayer(_pike, 10);
        Assert.Equal(90, _pike.Health);
    }
}
