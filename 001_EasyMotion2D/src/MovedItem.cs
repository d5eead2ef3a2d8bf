/*
 * Serializable record of an inventory move: source, target, filter, names and slot data,
 * slot_index defaulting to -1.
 */
using System;

[Serializable]
internal class MovedItem
{
    public string from = string.Empty;
    public string to = string.Empty;
    public InventoryCategory m_Filtr;
    public string name = string.Empty;
    public string help_game_object = string.Empty;
    public int slot_collider_Z;
    public int slot_index = -1;
}
