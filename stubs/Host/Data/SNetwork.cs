// Stand-in for the host: the game's networking session (SNetwork): the role (SNet.IsMaster), the
// lobby's players, their joining and leaving (SNet.SessionHub), and the checkpoints.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SNetwork
{
    public enum SNet_ChannelType { GameOrderCritical, GameNonCritical }

    public class SNet_Player
    {
        public string NickName { get; set; }

        /// <summary>The player's network id: the sender id of the packets they send.</summary>
        public ulong Lookup { get; set; }

        public bool IsLocal { get; set; }

        public override string ToString() => NickName;
    }

    public static class SNet
    {
        public static bool IsMaster { get; set; } = true;

        public static SNet_Player LocalPlayer { get; set; } = new() { NickName = "Player", Lookup = 1, IsLocal = true };

        /// <summary>Everyone in the lobby, the local player included.</summary>
        public static List<SNet_Player> LobbyPlayers { get; } = new() { LocalPlayer };

        public static SNet_SessionHub SessionHub { get; } = new();
    }

    public class SNet_SessionHub
    {
        /// <summary>Another player joins the lobby: the session's private handler runs.</summary>
        public void PlayerJoined(SNet_Player player) => OnJoinedLobby(player);

        /// <summary>A player leaves the lobby: the session's private handler runs.</summary>
        public void PlayerLeft(SNet_Player player) => OnLeftLobby(player);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnJoinedLobby(SNet_Player player)
        {
            if (!SNet.LobbyPlayers.Contains(player))
                SNet.LobbyPlayers.Add(player);
            Console.WriteLine($"{player.NickName} joined the lobby");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLeftLobby(SNet_Player player)
        {
            SNet.LobbyPlayers.Remove(player);
            Console.WriteLine($"{player.NickName} left the lobby");
        }
    }

    public static class CheckpointManager
    {
        public static bool HasCheckpoint { get; private set; }

        public static Vector3 CheckpointPosition { get; private set; }

        public static int ReloadCount { get; private set; }

        /// <summary>The game's synced objects (terminals, ...) keep their state when a checkpoint is stored, and go back to it on a reload.</summary>
        public static event Action OnStore, OnReload;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StoreCheckpoint(Vector3 doorLockPosition)
        {
            HasCheckpoint = true;
            CheckpointPosition = doorLockPosition;
            OnStore?.Invoke();
            Console.WriteLine($"checkpoint stored at {doorLockPosition}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReloadCheckpoint()
        {
            ReloadCount++;
            OnReload?.Invoke();
            Console.WriteLine(HasCheckpoint ? $"checkpoint reloaded at {CheckpointPosition}" : "checkpoint reloaded: none stored");
        }
    }
}
