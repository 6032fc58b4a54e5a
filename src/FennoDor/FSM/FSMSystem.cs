using System.Collections.Generic;

namespace FennoDor.FSM
{
    /// <summary>
    /// The state machine held by an Entity. The first state added becomes the current state and is
    /// entered at once.
    /// </summary>
    public class FSMSystem
    {
        private List<FSMState> states = new List<FSMState>();

        public FSMState CurState { get; private set; }

        public int CurStateType
        {
            get { return CurState.StateType; }
        }

        public void AddState(FSMState state)
        {
            state.InitTransitions();
            states.Add(state);
            if (CurState == null)
            {
                CurState = state;
                state.DoAfterEntering(null);
            }
        }

        /// <summary>
        /// Destroys every state; the next state added becomes the current one.
        /// </summary>
        public void DeleteAllState()
        {
            foreach (var state in states)
            {
                state.Destroy();
            }
            states.Clear();
            CurState = null;
        }

        /// <summary>
        /// Leaves the current state for the one its transition leads to. A transition the current
        /// state does not have is ignored.
        /// </summary>
        public void PerformTransition(int transition, params object[] paras)
        {
            if (!CurState.transitions.TryGetValue(transition, out var id))
            {
                return;
            }
            var next = states.Find(s => s.StateType == id);
            if (next == null)
            {
                return;
            }
            CurState.DoBeforeLeaving();
            CurState = next;
            next.DoAfterEntering(paras);
        }
    }
}
