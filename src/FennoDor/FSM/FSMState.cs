using System.Collections.Generic;

namespace FennoDor.FSM
{
    /// <summary>
    /// One state of an FSMSystem. InitTransitions runs when the state is added; each frame the
    /// entity calls Reason, then Act, on the current state.
    /// </summary>
    public class FSMState
    {
        public StateType StateType;

        /// <summary>
        /// Transition id to the id of the state it leads to.
        /// </summary>
        internal Dictionary<int, int> transitions = new Dictionary<int, int>();

        public void AddTransition(int transition, StateType stateType)
        {
            transitions[transition] = stateType;
        }

        public virtual void InitTransitions()
        {
        }

        /// <summary>
        /// paras are those given to PerformTransition; null when the state is entered as the first
        /// state of the machine.
        /// </summary>
        public virtual void DoAfterEntering(params object[] paras)
        {
        }

        public virtual void DoBeforeLeaving()
        {
        }

        public virtual void Reason(float dt, params object[] paras)
        {
        }

        public virtual void Act(float dt, params object[] paras)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
