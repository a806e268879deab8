/*
 * One inventory change for a player: whether to remove a slot or change its weapon, which slot is
 * targeted, and the gear, item and ammo values to use.
 */
using Player;

namespace ExtraSettings.ConfigFiles
{
    public class CharacterInventoryEdit
    {
        public CharacterInventoryEdit()
        {
            RemoveInventorySlot = false;
            ChangeWeapon = false;
            TargetedSlot = InventorySlot.None;
            GearID = 0;  
            ItemID = 0;
        }

        public bool RemoveInventorySlot { get; set; }
        public bool ChangeWeapon { get; set; }
        public InventorySlot TargetedSlot { get; set; }
        public int GearID { get; set; }
        public uint ItemID { get; set; }
        /// <summary>
        /// The constructor does not set Ammo, so it stays 0 unless a value is supplied.
        /// </summary>
        public int Ammo { get; set; }
    }
}
