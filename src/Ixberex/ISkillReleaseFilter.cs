/*
 * Skill release filters have a sort value and approve or reject each release.
 */
namespace Ixberex
{
    public interface ISkillReleaseFilter
    {
        int filterSort { get; }
        bool CheckSkillReleaseAble(ISkill skill, ISkillReleaser releaser);
    }
}
