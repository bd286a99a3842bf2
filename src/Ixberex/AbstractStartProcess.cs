using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Runs its nodes one after another, one step per frame: a node begins, executes each frame
    /// until it is finished, then the next node begins on the following frame. When the last node
    /// finishes, finishCallback is called once.
    /// </summary>
    public class AbstractStartProcess : AbstractModule
    {
        public Action finishCallback;

        private List<ExecuteNode> m_NodeList = new List<ExecuteNode>();
        private int m_CurrentIndex;
        private bool m_IsNodeBegin;
        private bool m_IsFinish;

        protected override void OnComAwake()
        {
            InitExechuteContainer();
        }

        /// <summary>
        /// Subclasses Append their nodes here, in the order they run.
        /// </summary>
        protected virtual void InitExechuteContainer()
        {
        }

        protected void Append(ExecuteNode node)
        {
            m_NodeList.Add(node);
        }

        public override void OnComUpdate(float deltaTime)
        {
            if (m_IsFinish)
            {
                return;
            }

            if (m_CurrentIndex < m_NodeList.Count)
            {
                ExecuteNode node = m_NodeList[m_CurrentIndex];
                if (!m_IsNodeBegin)
                {
                    m_IsNodeBegin = true;
                    node.OnBegin();
                }

                if (!node.isFinish)
                {
                    node.OnExecute();
                }

                if (!node.isFinish)
                {
                    return;
                }

                m_CurrentIndex++;
                m_IsNodeBegin = false;
                if (m_CurrentIndex < m_NodeList.Count)
                {
                    return;
                }
            }

            m_IsFinish = true;
            if (finishCallback != null)
            {
                finishCallback();
            }
        }
    }
}
