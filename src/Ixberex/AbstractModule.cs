namespace Ixberex
{
    /// <summary>
    /// A component of the game's host object: the host calls AwakeCom when the module is added
    /// and OnComUpdate every frame.
    /// </summary>
    public class AbstractModule
    {
        public void AwakeCom()
        {
            OnComAwake();
        }

        public virtual void OnComUpdate(float deltaTime)
        {
        }

        protected virtual void OnComAwake()
        {
        }
    }
}
