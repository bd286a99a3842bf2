namespace Ixberex
{
    /// <summary>
    /// One step of a start process: OnBegin runs once, then OnExecute every tick until the node
    /// sets isFinish.
    /// </summary>
    public class ExecuteNode
    {
        public bool isFinish;

        public virtual void OnBegin()
        {
        }

        public virtual void OnExecute()
        {
        }
    }
}
