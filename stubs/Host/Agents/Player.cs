// Stand-in for the host: the game's Player namespace (the player agents, their managers and
// backpacks) that the plugins use or patch.
using System.Runtime.CompilerServices;
using Agents;
using GameData;
using SNetwork;
using UnityEngine;

namespace Player
{
    public class PlayerAgent : Agent
    {
        public SNet_Player Owner;

        public string PlayerName;

        public int PlayerSlotIndex;

        public PlayerDataBlock PlayerData;

        public Dam_PlayerDamageBase Damage;

        public PlayerInventoryBase Inventory;

        public FPSCamera FPSCamera;

        public PlayerLocomotion Locomotion;

        public PlayerStamina Stamina;

        public CellSoundPlayer Sound;

        public Vector3 TargetLookDir;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setup() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() { }
    }

    public class Dam_PlayerDamageBase : MonoBehaviour
    {
        public PlayerAgent Owner;

        public float Health;

        public float HealthMax;

        public Action<PlayerAgent> OnRevive;

        public Action<PlayerAgent> OnReviveOther;

        public void FallDamage(float damage)
        {
            Health = Math.Max(0f, Health - damage);
            Console.WriteLine($"{Owner?.PlayerName} takes {damage} fall damage, health {Health}");
            if (Health <= 0f && Owner?.Locomotion != null && Owner.Locomotion.m_currentStateEnum != PlayerLocomotion.PLOC_State.Downed)
            {
                Owner.Locomotion.m_currentStateEnum = PlayerLocomotion.PLOC_State.Downed;
                Console.WriteLine($"{Owner.PlayerName} is down");
            }
        }
    }

    public class PlayerInventoryBase : MonoBehaviour
    {
        public ItemEquippable WieldedItem;

        public int ReloadCount;

        /// <summary>Reloads the wielded gun: its clip is filled from the local backpack's pack of its ammo type.</summary>
        public void DoReload()
        {
            // The clip is filled at once, with no reload time. Only a bullet weapon whose owner is
            // this machine is filled, from the local backpack alone.
            ReloadCount++;
            if (WieldedItem is Gear.BulletWeapon weapon && weapon.Owner != null && weapon.Owner.IsLocallyOwned)
            {
                var pack = PlayerBackpackManager.LocalBackpack.AmmoStorage.m_ammoStorage[(int)weapon.AmmoType];
                var taken = Math.Min(weapon.ClipSize - weapon.m_clip, pack.AmmoInPack);
                weapon.m_clip += (int)taken;
                pack.AmmoInPack -= taken;
            }
        }
    }

    public class PlayerLocomotion : MonoBehaviour
    {
        public enum PLOC_State
        {
            Stand,
            Crouch,
            Run,
            Jump,
            ClimbLadder,
            Downed,
        }

        public PLOC_State m_currentStateEnum;

        public Vector3 LastMoveDelta;
    }

    public class PlayerCharacterController : MonoBehaviour
    {
        public CharacterController m_characterController;
    }

    public static class PlayerManager
    {
        public static List<PlayerAgent> PlayerAgentsInLevel = new();

        public static PlayerAgent LocalPlayerAgent;

        public static PlayerAgent GetLocalPlayerAgent() => LocalPlayerAgent;

        public static int GetLocalPlayerSlotIndex() => LocalPlayerAgent == null ? -1 : LocalPlayerAgent.PlayerSlotIndex;
    }

    /// <summary>The inventory slots; the plugin also names 10 (melee) and 11 (hacking tool) by number.</summary>
    public enum InventorySlot
    {
        None = 0,
        GearStandard = 1,
        GearSpecial = 2,
        GearClass = 3,
        GearMelee = 10,
        HackingTool = 11,
    }

    public struct pItemData
    {
        public uint itemID_gearCRC;
    }

    public struct pItemData_Custom { }

    public class BackpackItem
    {
        public Gear.GearIDRange GearIDRange;
    }

    public class InventorySlotAmmo
    {
        public float AmmoInPack;

        public float AmmoMaxCap;
    }

    public class PlayerAmmoStorage
    {
        public InventorySlotAmmo[] m_ammoStorage = { new(), new(), new() };
    }

    public class PlayerBackpack
    {
        public PlayerAmmoStorage AmmoStorage = new();

        public readonly Dictionary<InventorySlot, Gear.GearIDRange> EquippedGear = new();

        public void SpawnAndEquipGearAsync(InventorySlot slot, Gear.GearIDRange gear)
        {
            // The gear is recorded in the slot at once. Nothing is spawned or waited for, whatever
            // the Async name suggests, and a later call on the same slot overwrites the earlier
            // entry.
            EquippedGear[slot] = gear;
            Console.WriteLine($"backpack: equips {gear?.PublicGearName} in {slot}");
        }
    }

    public static class PlayerBackpackManager
    {
        public static PlayerBackpack LocalBackpack = new();

        public static void EquipLocalGearAsync(InventorySlot slot, Gear.GearIDRange gear) =>
            LocalBackpack.SpawnAndEquipGearAsync(slot, gear);

        /// <summary>Adds ammo as fractions of each pack's cap (standard, special, class); the stand-in keeps only the local backpack.</summary>
        public static void GiveAmmoToPlayer(SNet_Player player, float ammoStandardRel, float ammoSpecialRel, float ammoClassRel)
        {
            Console.WriteLine($"{player?.NickName} gets ammo {ammoStandardRel}/{ammoSpecialRel}/{ammoClassRel}");
            if (player == null || !player.IsLocal)
                return;
            var ammo = LocalBackpack.AmmoStorage.m_ammoStorage;
            ammo[0].AmmoInPack += ammoStandardRel * ammo[0].AmmoMaxCap;
            ammo[1].AmmoInPack += ammoSpecialRel * ammo[1].AmmoMaxCap;
            ammo[2].AmmoInPack += ammoClassRel * ammo[2].AmmoMaxCap;
        }
    }

    public class Interact_Timed : MonoBehaviour
    {
        public string InteractionMessage;

        public Action<PlayerAgent> OnInteractionTriggered;

        public bool IsActive { get; private set; } = true;

        public void SetActive(bool active) => IsActive = active;
    }
}
