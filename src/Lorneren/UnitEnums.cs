/*
 * Enums for a unit's attack kind, its growth profile and its unit type.
 */
namespace Lorneren
{
    public enum AttackType
    {
        Nomal = 0,
        Defense = 1,
        Fire = 2,
        Slow = 3,
        Heal = 4,
    }

    public enum GrowthType
    {
        Defense = 0,
        Attack_S = 1,
        Attack_L = 2,
        Balance_S = 3,
        Balance_L = 4,
        Speed_S = 5,
        Speed_L = 6,
        Range_S = 7,
        Range_L = 8,
        Flag = 9,
    }

    public enum UnitType
    {
        /// <summary>
        /// UnitType uses powers of two, and each SupportL_ member is SupportL plus one base type.
        /// SupportL_Range, for example, is 128 + 16 = 144. Because the enum has no Flags attribute,
        /// combinations that are not named print as plain numbers.
        /// </summary>
        None = 0,
        Attack = 1,
        Defense = 2,
        Speed = 4,
        Balance = 8,
        Range = 16,
        Special = 32,
        Summon = 64,
        SupportL = 128,
        SupportL_Attack = 129,
        SupportL_Defense = 130,
        SupportL_Speed = 132,
        SupportL_Balance = 136,
        SupportL_Range = 144,
        SupportL_Special = 160,
        SupportM = 256,
    }
}
