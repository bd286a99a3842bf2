/*
 * Eight mission kinds, from collecting cash to answering a call.
 */
namespace SydaTia.Game
{
    public enum MissionType
    {
        CollectCash,
        UnlockArea,
        DefeatBoss,
        AreaLv,
        UpgradeSkill,
        AreaStars,
        MaxLvAreaCount,
        AnswerCall
    }
}
