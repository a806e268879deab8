// Stand-in for the host: the game's Gear namespace (weapons, their archetypes and firing) that the
// plugins use or patch.
using System.Runtime.CompilerServices;
using GameData;
using Player;
using UnityEngine;

namespace Gear
{
    public enum AmmoType
    {
        Standard,
        Special,
        Class,
    }

    public class GearIDRange
    {
        public string PublicGearName;
    }

    public static class GearManager
    {
        public static Dictionary<InventorySlot, List<GearIDRange>> GearBySlot = new();

        public static GearIDRange[] GetAllGearForSlot(InventorySlot slot) =>
            GearBySlot.TryGetValue(slot, out var gear) ? gear.ToArray() : System.Array.Empty<GearIDRange>();
    }

    public class BulletWeapon : ItemEquippable
    {
        public AmmoType AmmoType;

        public Transform MuzzleAlign;

        /// <summary>The archetype part of the gun (reload timing); the gun updates it every frame while wielded.</summary>
        public BulletWeaponArchetype m_archeType;

        /// <summary>The bullets in the clip.</summary>
        public int m_clip;

        public int ClipSize => ArchetypeData?.DefaultClipSize ?? 0;

        public void Update() => m_archeType?.Update();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnWield() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Fire() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAmmoStatus() { }
    }

    public class Shotgun : BulletWeapon
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Fire() { }
    }

    public class BulletWeaponArchetype
    {
        public ArchetypeDataBlock m_archetypeData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnUnWield() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() { }
    }

    /// <summary>A melee weapon; its charge-up state runs while the attack button is held.</summary>
    public class MeleeWeaponFirstPerson : ItemEquippable
    {
        public MWS_ChargeUp m_chargeUp = new();
    }

    public class MWS_ChargeUp
    {
        public float m_maxDamageTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Enter() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Exit() { }
    }

    public class SentryGunInstance_Firing_Bullets : MonoBehaviour
    {
        public SentryGunInstance m_core;

        public ArchetypeDataBlock ArchetypeData;

        public Transform MuzzleAlign;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FireBullet() { }
    }
}
