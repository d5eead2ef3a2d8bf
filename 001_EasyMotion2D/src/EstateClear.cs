/*
 * Flags choosing which parts of state to clear; bits combine, and all (0x1F) sets all five.
 */
using System;



[Flags]
public enum EstateClear
{
    hero               = 0x0001,
    potions            = 0x0002,
    magic_potions      = 0x0004,
    boost              = 0x0008,
    discount           = 0x0010,
    all                = 0x1F,
}
