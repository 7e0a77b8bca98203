/*
 * Names sounds as enum members, numbered implicitly from zero in declaration order, so inserting a
 * member renumbers every later one.
 */
using UnityEngine;

namespace Torvotor.Audio
{
    public enum SoundNames
    {
        /// <summary>
        /// Null takes value 0, the default for any unassigned SoundNames field.
        /// </summary>
        Null,
        ClassMet,
        CowBell,
        Wood,
        AkcentMClass,
        AkcentSClass,
        AkcentMBell,
        AkcentSBell,
        AkcentMWood,
        AkcentSWood,
        _5CentsBack,
        _90SecondsOfFunk,
        AcousticRock,
        BustinLooseWLead,
        KeepItReal,
        LineOfFire,
        MarathonMan,
        ModernRock2,
    }
}
