/*
 * Receives a call when a skill is released or when it is removed.
 */
namespace Ixberex
{
    public interface ISkillReleaser
    {
        void OnSkillRelease(ISkill skill);
        void OnSkillRemove(ISkill skill);
    }
}
