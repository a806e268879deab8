// Stand-in for the host: GTFO-API, the modding library of the plugins' network events (NetworkAPI:
// what this machine sends is printed and recorded, the stand-in game delivers packets from others)
// and loaded asset bundles (AssetAPI).
using System.Text.Json;
using SNetwork;

namespace GTFO.API
{
    public static class NetworkAPI
    {
        /// <summary>A packet that this machine sent; Targets is null when it went to everyone.</summary>
        public record SentEvent(string EventName, string Json, IReadOnlyList<SNet_Player> Targets, SNet_ChannelType Channel);

        static readonly JsonSerializerOptions json = new() { IncludeFields = true };
        static readonly Dictionary<string, Action<ulong, string>> handlers = new();

        public static List<SentEvent> Sent { get; } = new();

        public static IReadOnlyCollection<string> RegisteredEvents => handlers.Keys;

        public static void RegisterEvent<T>(string eventName, Action<ulong, T> onReceive) where T : struct
        {
            if (handlers.ContainsKey(eventName))
                throw new ArgumentException($"An event with the name {eventName} has already been registered.", nameof(eventName));
            handlers[eventName] = (senderId, packet) => onReceive(senderId, JsonSerializer.Deserialize<T>(packet, json));
        }

        public static void InvokeEvent<T>(string eventName, T payload, SNet_ChannelType channelType = SNet_ChannelType.GameOrderCritical) where T : struct
            => Send(eventName, payload, null, channelType);

        public static void InvokeEvent<T>(string eventName, T payload, SNet_Player target, SNet_ChannelType channelType = SNet_ChannelType.GameOrderCritical) where T : struct
            => Send(eventName, payload, new[] { target }, channelType);

        public static void InvokeEvent<T>(string eventName, T payload, List<SNet_Player> targets, SNet_ChannelType channelType = SNet_ChannelType.GameOrderCritical) where T : struct
            => Send(eventName, payload, targets.ToArray(), channelType);

        static void Send<T>(string eventName, T payload, IReadOnlyList<SNet_Player> targets, SNet_ChannelType channelType)
        {
            var text = JsonSerializer.Serialize(payload, json);
            Sent.Add(new SentEvent(eventName, text, targets, channelType));
            Console.WriteLine($"sent {eventName} {text}");
        }

        /// <summary>A packet from another player reaches the handler registered for the event; false if none is.</summary>
        public static bool ReceiveEvent(string eventName, string packetJson, ulong senderId)
        {
            if (!handlers.TryGetValue(eventName, out var handler))
                return false;
            handler(senderId, packetJson);
            return true;
        }
    }

    public static class AssetAPI
    {
        /// <summary>The loaded bundles' assets by path (any letter case), filled by the stand-in game.</summary>
        public static Dictionary<string, UnityEngine.Object> LoadedAssets { get; } = new(StringComparer.OrdinalIgnoreCase);

        public static Action OnAssetBundlesLoaded;

        public static UnityEngine.Object GetLoadedAsset(string path) =>
            LoadedAssets.TryGetValue(path, out var asset) ? asset : null;

        public static T GetLoadedAsset<T>(string path) where T : UnityEngine.Object => GetLoadedAsset(path) as T;
    }
}

namespace GTFO.API.Utilities { public static class UtilitiesNamespace { } }
namespace GTFO.API.Resources { public static class ResourcesNamespace { } }
namespace GTFO.API.JSON { public static class JsonNamespace { } }
