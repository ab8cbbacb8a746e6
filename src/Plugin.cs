using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;

namespace NoDynamitePlayerDamage
{
    // Stops EXPLOSIVES - dynamite and, optionally, the Bowhead Whale landing
    // blast - from damaging PLAYERS.  Fish, creatures and boats keep taking
    // their normal explosion damage.
    //
    // Player hits go through Server.HitPlayer(Player, int).  While an explosion
    // is being resolved, the prefix there skips the call.  It returns true the
    // instant it doesn't apply, so if the hooks fail to install the damage is
    // simply not blocked, which is the stock behaviour.
    //
    // Damage is server-authoritative, so this MUST run on the lobby host.

    [BepInPlugin(Guid, Name, Version)]
    [BepInProcess("How to Fish.exe")]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "welvono.howtofish.nodynamiteplayerdamage";
        public const string Name = "No Dynamite Player Damage";
        public const string Version = "1.0.0";

        internal static ManualLogSource Log;
        internal static ConfigEntry<bool> BlockDynamite;
        internal static ConfigEntry<bool> BlockWhale;
        internal static ConfigEntry<bool> Verbose;

        private void Awake()
        {
            Log = Logger;

            BlockDynamite = Config.Bind(
                "General", "BlockDynamitePlayerDamage", true,
                "Dynamite (and any lit/thrown explosive item) deals no damage to players. "
                + "Fish, creatures and boats are completely unaffected. "
                + "HOST ONLY - damage is server-authoritative, so only the lobby host "
                + "needs this mod.");

            BlockWhale = Config.Bind(
                "General", "BlockWhaleLandingPlayerDamage", false,
                "Also block player damage from the Bowhead Whale landing explosion. "
                + "Off by default so only dynamite is changed.");

            Verbose = Config.Bind(
                "Debug", "LogBlockedHits", false,
                "Write a log line every time a player hit is suppressed.");

            // Only the patch methods declared in Patches are applied.
            new Harmony(Guid).PatchAll(typeof(Patches));
            Log.LogInfo(Name + " " + Version + " loaded. Dynamite player damage suppression is "
                        + (BlockDynamite.Value ? "ON" : "OFF") + " (host only).");
        }
    }

    [HarmonyPatch]
    internal static class Patches
    {
        // Depth of any explosion currently being resolved.  It is decremented in
        // a finalizer so it cannot leak if the patched method throws.
        private static int _inDynamite;
        private static int _inWhale;

        private static bool ShouldSuppress()
        {
            // Settings are read on every hit, not at arm time, so toggling either entry takes
            // effect for the next hit. The counters track explosions whether or not blocking is
            // on.
            if (_inDynamite > 0 && Plugin.BlockDynamite.Value) return true;
            if (_inWhale > 0 && Plugin.BlockWhale.Value) return true;
            return false;
        }

        // --- arm/disarm around the damage actually being dealt -----------------

        // Explosive.ServerExplode: dynamite and other lit/thrown explosive items.
        [HarmonyPatch(typeof(Explosive), "ServerExplode")]
        [HarmonyPrefix]
        private static void Explosive_Pre() { _inDynamite++; }

        /// <summary>
        /// Depth counter, not a flag: a nested ServerExplode leaves suppression armed until the
        /// outermost call's finalizer brings the count back to zero. The &gt; 0 check stops it from
        /// dropping below zero.
        /// </summary>
        [HarmonyPatch(typeof(Explosive), "ServerExplode")]
        [HarmonyFinalizer]
        private static void Explosive_Post() { if (_inDynamite > 0) _inDynamite--; }

        // Whale landing - opt-in.
        [HarmonyPatch(typeof(BowheadWhale), "OnLanded")]
        [HarmonyPrefix]
        private static void Whale_Pre() { _inWhale++; }

        /// <summary>
        /// Same depth rule as the dynamite counter. OnLanded sets its own counter, so it is gated
        /// only by BlockWhale.
        /// </summary>
        [HarmonyPatch(typeof(BowheadWhale), "OnLanded")]
        [HarmonyFinalizer]
        private static void Whale_Post() { if (_inWhale > 0) _inWhale--; }

        // --- the actual gate ----------------------------------------------------

        // void Server::HitPlayer(Player player, int damage)
        //
        // Returning false here is the entire mechanism: the hit is skipped.
        [HarmonyPatch(typeof(Server), "HitPlayer")]
        [HarmonyPrefix]
        private static bool Server_HitPlayer_Pre(Player player, int damage)
        {
            // Any hit outside an explosion (counters at zero) runs the stock HitPlayer unchanged.
            if (!ShouldSuppress()) return true;

            if (Plugin.Verbose.Value && Plugin.Log != null)
            {
                // A null player is still suppressed; it is only named "<null>" in the log.
                string who = player != null ? player.SteamName : "<null>";
                Plugin.Log.LogInfo("Suppressed " + damage + " explosion damage to " + who);
            }
            return false;
        }
    }
}
