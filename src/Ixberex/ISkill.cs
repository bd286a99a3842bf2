namespace Ixberex
{
    /// <summary>
    /// A skill, as passed to skill releasers and release filters.
    /// </summary>
    public interface ISkill
    {
    }
}
